using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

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

    public static int FreePort()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
