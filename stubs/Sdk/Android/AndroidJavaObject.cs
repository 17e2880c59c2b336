// Stand-in for Unity's UnityEngine.AndroidJavaObject: there is no Android device here, so each call is logged and nothing runs.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("AndroidJavaObject: new " + className + "(" + string.Join(", ", args) + ")");
        }

        public void Call(string methodName, params object[] args)
        {
            Log(methodName, args);
        }

        /// <summary>
        /// Java builder methods such as Intent.putExtra return the object itself, so an
        /// AndroidJavaObject result is this object; other result types get their default.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Log(methodName, args);
            if (this is T)
                return (T)(object)this;
            return default(T);
        }

        /// <summary>
        /// A static field's value stands for itself: a string field gives its qualified name, an
        /// object field gives an object of that name.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("AndroidJavaObject: " + className + "." + fieldName);
            string name = className + "." + fieldName;
            if (typeof(T) == typeof(string))
                return (T)(object)name;
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(name);
            return default(T);
        }

        public override string ToString()
        {
            return className;
        }

        private void Log(string methodName, object[] args)
        {
            Debug.Log("AndroidJavaObject: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }
}
