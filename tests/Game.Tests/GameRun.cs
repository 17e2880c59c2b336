using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Launches the game as the start does (a fresh engine, the scene table, build index 0) and steps its frames.
/// </summary>
public static class GameRun
{
    /// <summary>A launch of the game: a fresh engine, this test's PlayerPrefs file, the scene table, build index 0.</summary>
    public static void Launch(string dir, int port)
    {
        Engine.Reset();
        PlayerPrefs.FilePath = Path.Combine(dir, "playerprefs.json");
        SceneTable.serverAddress = "127.0.0.1";
        SceneTable.serverPort = port;
        Ping.AddressOverride = "127.0.0.1";
        SceneTable.Register();
        SceneManager.LoadScene(0);
    }

    /// <summary>Ends a launch's connection (its keepalive stops), as quitting the app does.</summary>
    public static void StopGame()
    {
        if (GameNetwork.instance != null)
        {
            GameNetwork.FullDisconnect(GameNetwork.OnDisconnectType.UnKnown);
        }
        Engine.Reset();
    }

    /// <summary>Steps frames of 1/30 s, a little faster than real time (the network runs on threads), until done or the timeout.</summary>
    public static bool RunUntil(Func<bool> done, double timeoutSeconds)
    {
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < timeoutSeconds)
        {
            Engine.Step(1f / 30f);
            if (done())
            {
                return true;
            }
            Thread.Sleep(10);
        }
        return false;
    }

    /// <summary>A server stand-in on a free port that keeps its accounts in dir/accounts.json.</summary>
    public static GameServer StartServer(string dir)
    {
        var server = new GameServer { Logger = line => { } };
        server.Start(0, Path.Combine(dir, "accounts.json"));
        return server;
    }

    /// <summary>The server's stored account (the only one in its file, or the one with that id).</summary>
    public static JObject StoredAccount(string dir, long id = 0)
    {
        JArray accounts = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(dir, "accounts.json")))["accounts"];
        foreach (JObject account in accounts)
        {
            if (id == 0 || (long)account["Id"] == id)
            {
                return account;
            }
        }
        return null;
    }

    /// <summary>
    /// A player who has come this far: a first launch makes the account, the stopped server's file takes the
    /// changes (level, coins...), then the game is launched again into the main menu. Returns the running server.
    /// </summary>
    public static GameServer LoginWith(string dir, Action<JObject> change)
    {
        GameServer server = StartServer(dir);
        Launch(dir, server.Port);
        Assert.True(RunUntil(InMainMenu, 20));
        StopGame();
        server.Stop();
        string file = Path.Combine(dir, "accounts.json");
        JObject stored = JObject.Parse(File.ReadAllText(file));
        change((JObject)stored["accounts"][0]);
        File.WriteAllText(file, stored.ToString());
        server = StartServer(dir);
        Launch(dir, server.Port);
        Assert.True(RunUntil(InMainMenu, 20));
        return server;
    }

    /// <summary>The MainMenu scene is up and its top bar has run Start (it shows the account's coins from then on).</summary>
    public static bool InMainMenu()
    {
        if (SceneManager.GetActiveScene().name != "MainMenu" || UpPanel.P == null)
        {
            return false;
        }
        for (int i = 0; i < 3; i++)
        {
            Engine.Step(1f / 30f);
        }
        return true;
    }

    public static int FreePort()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}

/// <summary>
/// A test that launches the game: its own folder (PlayerPrefs, the server's accounts), and at its end the game
/// and the server stopped and the folder removed.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected GameServer server;

    protected GameTest()
    {
        Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
        GameRun.StopGame();
        server?.Stop();
        PlayerPrefs.FilePath = null;
        try { Directory.Delete(dir, true); } catch (IOException) { }
    }
}
