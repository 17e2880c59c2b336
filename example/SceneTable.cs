using UnityEngine.SceneManagement;

/// <summary>
/// The scene table: what Unity's scene and prefab files held, in the plainest form the engine stand-in's loader
/// takes. Build index 0 is the logo scene; the prefabs are what Resources.Load finds by name.
/// </summary>
public static class SceneTable
{
    /// <summary>Address and port of the game server, set on GameNetwork when the logo scene is built.</summary>
    public static string serverAddress = "127.0.0.1";
    public static int serverPort = 5055;

    public static void Register()
    {
        MenuScenes.Register();
        BattleScenes.Register();
    }
}
