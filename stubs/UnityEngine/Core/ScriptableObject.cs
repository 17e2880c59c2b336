// Stand-in for Unity's UnityEngine.ScriptableObject: a plain data asset object.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)System.Activator.CreateInstance(typeof(T), true);
            Filler.FillDefaults(so);
            return so;
        }
    }
}
