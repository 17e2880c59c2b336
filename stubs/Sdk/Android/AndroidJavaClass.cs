// Stand-in for Unity's UnityEngine.AndroidJavaClass: a Java class by name on a device that is not here; its calls are logged.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
