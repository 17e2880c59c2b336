using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The tests that run scenes: one engine per process, so they never run in parallel.</summary>
[CollectionDefinition("Scenes", DisableParallelization = true)]
public class ScenesCollection
{
}

/// <summary>
/// Job 1: launch, logo, auto login (a new account, then the same account on the next launch), main
/// menu; the update window for a newer server version; with no server, the try-again window.
/// Each launch resets the engine and builds the scenes from the start's scene table.
/// </summary>
[Collection("Scenes")]
public class LaunchTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "launch-tests-" + Guid.NewGuid().ToString("N"));
    GameServer server;

    public LaunchTests()
    {
        Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
        StopGame();
        server?.Stop();
        PlayerPrefs.FilePath = null;
        try { Directory.Delete(dir, true); } catch (IOException) { }
    }

    string Accounts => Path.Combine(dir, "accounts.json");

    [Fact]
    public void LogoSceneLoadsAutoLoginAndWithNoServerTheTryAgainWindowOpens()
    {
        Launch(FreePort());
        var loaded = new System.Collections.Generic.List<string>();
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "AutoLogin", 2));
        Assert.Equal(new[] { "LogoScene", "AutoLogin" }, loaded);

        WindowsOpener tryAgain = AutoLogin_Scene.P.tryAgainWindow;
        Assert.True(RunUntil(() => tryAgain.isOpen, 10));
        Assert.Contains(Title(tryAgain), new[] { "Connection Faild! Please Try Again", "Check Your Internet Connection" });
    }

    [Fact]
    public void FirstLaunchMakesAnAccountAndTheNextLaunchLogsInToIt()
    {
        StartServer();
        Launch(server.Port);
        Assert.True(RunUntil(InMainMenu, 20));
        JObject account = (JObject)((JArray)JObject.Parse(File.ReadAllText(Accounts))["accounts"]).Single();
        string token = (string)account["Token"];
        Assert.Equal(token, PlayerPrefs.GetString("TOKEN", "NO_TOKEN"));
        Assert.Equal((string)account["Nickname"], UpPanel.P.userName.text);
        Assert.Equal(((long)account["Coins"]).ToString("N0", System.Globalization.CultureInfo.InvariantCulture), UpPanel.P.coin.text);
        StopGame();

        // The next launch finds the token: the server's values for that account are what the top bar shows.
        server.Stop();
        account["Coins"] = 1234567;
        account["Gems"] = 42;
        account["Level"] = 7;
        account["Nickname"] = "Tester";
        JObject file = JObject.Parse(File.ReadAllText(Accounts));
        file["accounts"] = new JArray(account);
        File.WriteAllText(Accounts, file.ToString());
        StartServer();
        Launch(server.Port);
        Assert.True(RunUntil(InMainMenu, 20));
        Assert.Equal("Tester", UpPanel.P.userName.text);
        Assert.Equal("1,234,567", UpPanel.P.coin.text);
        Assert.Equal("42", UpPanel.P.gem.text);
        Assert.Equal("7", UpPanel.P.level.text);
        Assert.Equal(token, PlayerPrefs.GetString("TOKEN", "NO_TOKEN"));
        Assert.Single((JArray)JObject.Parse(File.ReadAllText(Accounts))["accounts"]);
    }

    [Fact]
    public void ANewerServerVersionOpensTheUpdateWindowAndAStoppedServerTheTryAgainWindow()
    {
        StartServer();
        server.LastVersion = 2.5f;
        Launch(server.Port);
        Assert.True(RunUntil(() => AutoLogin_Scene.P != null && AutoLogin_Scene.P.UpdateWindow.isOpen, 10));
        StopGame();

        server.Stop();
        Launch(server.Port);
        Assert.True(RunUntil(() => AutoLogin_Scene.P != null && AutoLogin_Scene.P.tryAgainWindow.isOpen, 10));
        Assert.False(GameNetwork.IsLogin());
    }

    void StartServer()
    {
        server = new GameServer { Logger = line => { } };
        server.Start(0, Accounts);
    }

    /// <summary>A launch of the game: a fresh engine, this test's PlayerPrefs file, the scene table, build index 0.</summary>
    void Launch(int port)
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
    static void StopGame()
    {
        if (GameNetwork.instance != null)
        {
            GameNetwork.FullDisconnect(GameNetwork.OnDisconnectType.UnKnown);
        }
        Engine.Reset();
    }

    /// <summary>Steps frames of 1/30 s, a little faster than real time (the network runs on threads), until done or the timeout.</summary>
    static bool RunUntil(Func<bool> done, double timeoutSeconds)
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

    /// <summary>The MainMenu scene is up and its top bar has run Start (it shows the account's coins from then on).</summary>
    static bool InMainMenu()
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

    static string Title(WindowsOpener window) =>
        window.GetComponent<ElementRefrence>().GetElement<TextMeshProUGUI>("title").text;

    static int FreePort()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
