using UnityEngine;

/// <summary>
/// A ScriptableObject asset of which one copy is used; Instance is the first of
/// ShareResource.Singletons that is a T, found once and then kept while it is not destroyed.
/// </summary>
public class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)ShareResource.GetSingleton<T>();
            }
            return _instance;
        }
    }
}
