using System;
using System.Collections.Generic;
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
        // A launch is a new process: the game's static match data and the area bullets' list start over too.
        GameStaticData.data = new GameStaticDataStruct();
        AreaBullet.instances.Clear();
        typeof(Match).GetField("__instanceTemp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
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

    /// <summary>Frames of 1/60 s in about real time, as a second start's are (a match between two starts).</summary>
    public static bool RealTime;

    /// <summary>Steps frames of 1/30 s, faster than real time unless RealTime (the network runs on threads), until done or the timeout.</summary>
    public static bool RunUntil(Func<bool> done, double timeoutSeconds)
    {
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < timeoutSeconds)
        {
            Engine.Step(RealTime ? 1f / 60f : 1f / 30f);
            if (done())
            {
                return true;
            }
            Thread.Sleep(RealTime ? 14 : 10);
        }
        return false;
    }

    /// <summary>
    /// A server stand-in on a free port that keeps its accounts in dir/accounts.json; its game data is
    /// dir/gamedata.json where a test wrote one (Matches), else the stand-in's own.
    /// </summary>
    public static GameServer StartServer(string dir)
    {
        string data = Path.Combine(dir, "gamedata.json");
        var server = new GameServer(File.Exists(data) ? data : null) { Logger = line => { } };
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
    /// changes (level, coins...) on each stored account and the other players given, then the game is launched
    /// again into the main menu. Returns the running server.
    /// </summary>
    public static GameServer LoginWith(string dir, Action<JObject> change, params JObject[] others)
    {
        GameServer server = StartServer(dir);
        Launch(dir, server.Port);
        Assert.True(RunUntil(InMainMenu, 20));
        StopGame();
        server.Stop();
        string file = Path.Combine(dir, "accounts.json");
        JObject stored = JObject.Parse(File.ReadAllText(file));
        foreach (JObject account in stored["accounts"])
        {
            change(account);
        }
        foreach (JObject account in others)
        {
            ((JArray)stored["accounts"]).Add(account);
        }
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

    /// <summary>The stand-in's game data with shorter matches (turns each), written for StartServer; bots come at once.</summary>
    public static void Matches(string dir, int turns)
    {
        JObject data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gamedata.json")));
        data["match"]["turns"] = 2 * turns;
        data["match"]["fastTurns"] = 0;
        data["match"]["botWaitSeconds"] = 0;
        File.WriteAllText(Path.Combine(dir, "gamedata.json"), data.ToString());
    }

    /// <summary>A typed line on the start's console (Program.Click), then a moment for what it opens.</summary>
    public static void Click(string line)
    {
        Program.Click(line);
        RunUntil(() => false, 0.5);
    }

    /// <summary>The player's drag from a tank (the start's typed line); the two tanks may share a name, left first.</summary>
    public static void DragTank(TankController tank, float dx, float dy) => Click(DragLine(tank, dx, dy));

    /// <summary>The typed line of a drag from a tank, as this game names it (on either console).</summary>
    public static string DragLine(TankController tank, float dx, float dy)
    {
        int n = tank == GameReferee.P.GetRightTank() && GameReferee.P.GetLeftTank().name == tank.name ? 2 : 1;
        return FormattableString.Invariant($"drag {tank.name}#{n} {dx} {dy}");
    }

    /// <summary>The league button, the garage's auto load and play; the server's bot is found and the battle starts.</summary>
    public static void StartLeagueMatch(string league = "League_1")
    {
        Click("MainMenu.SetLeague " + league);
        Click("Upgrade.AutoLoad");
        Click("PlayMatch.onClick");
        Assert.True(RunUntil(() => GameReferee.P != null && GameReferee.P.GameRefereeIsStarted(), 40));
    }

    /// <summary>The player's turn by typed lines: the heavy shell (or the slot's ammo), a drag toward the other tank, fire.</summary>
    public static void PlayTurn(int slot = 6)
    {
        TankController tank = GameReferee.P.GetOwnerTank().controller;
        Click("Revolver.GoToSlot " + slot);
        DragTank(tank, 120f, 90f);
        SessionPosition turn = GameReferee.P.turn;
        Click("FireButton.onClick");
        RunUntil(() => GameReferee.P == null || GameReferee.P.turn != turn || GameReferee.P.endGame, 30);
    }

    /// <summary>The player's way to another profile: the leaderboard's row of that nickname, its profile button.</summary>
    public static void OpenProfile(string nickname)
    {
        Click("MainMenu.OpenMenu LeaderBoard");
        Assert.True(RunUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<LeaderBoardUISlot>(), r => r.nameText.text == nickname), 5));
        LeaderBoardUISlot[] rows = LeaderBoardUI.instance.contetnList.GetComponentsInChildren<LeaderBoardUISlot>();
        int row = Array.FindIndex(rows, r => r.nameText.text == nickname) + 1;
        Click("row(Clone)#" + row + "/profileButton.onClick");
        Assert.True(RunUntil(() => ProfileUI.p.userInfo.userName.text == nickname, 5));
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
    protected OtherPlayer other;

    protected GameTest()
    {
        Directory.CreateDirectory(dir);
    }

    /// <summary>The other player's account first (its start), then both past the training matches (level 3) in the main menu.</summary>
    protected void TwoPlayersPastTraining()
    {
        server = GameRun.StartServer(dir);
        other = new OtherPlayer(dir, server.Port);
        Assert.True(other.WaitFor("[menu] MainMenu", 30));
        other.Dispose();
        server.Stop();
        server = GameRun.LoginWith(dir, account => account["Level"] = 3);
        other = new OtherPlayer(dir, server.Port);
        Assert.True(other.WaitFor("[menu] MainMenu", 30));
    }

    public void Dispose()
    {
        other?.Dispose();
        GameRun.RealTime = false;
        GameRun.StopGame();
        server?.Stop();
        PlayerPrefs.FilePath = null;
        try { Directory.Delete(dir, true); } catch (IOException) { }
    }
}

/// <summary>
/// The other player: a second start of the game (example/) in its own process against the same server, played by
/// lines typed on its console, as a person at a second phone does; the test reads what its console shows.
/// </summary>
public sealed class OtherPlayer : IDisposable
{
    readonly Process process;
    readonly List<string> lines = new List<string>();

    public OtherPlayer(string dir, int port)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            WorkingDirectory = dir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        start.ArgumentList.Add(typeof(Program).Assembly.Location);
        start.ArgumentList.Add("127.0.0.1:" + port);
        start.Environment["UNITY_PLAYERPREFS"] = Path.Combine(dir, "other-playerprefs.json");
        process = Process.Start(start);
        process.OutputDataReceived += (sender, e) =>
        {
            if (e.Data != null)
            {
                lock (lines) lines.Add(e.Data);
            }
        };
        process.BeginOutputReadLine();
    }

    int since;

    /// <summary>A line typed on the other console; WaitFor then looks at what it shows from now on.</summary>
    public void Type(string line)
    {
        lock (lines) since = lines.Count;
        process.StandardInput.WriteLine(line);
        process.StandardInput.Flush();
    }

    /// <summary>WaitFor looks at what the other console shows from now on.</summary>
    public void FromNow()
    {
        lock (lines) since = lines.Count;
    }

    /// <summary>The last line the other console has shown holding text, or null.</summary>
    public string LastLine(string text)
    {
        lock (lines) return lines.FindLast(l => l.Contains(text));
    }

    /// <summary>Waits, while this process's own frames run, until the other console shows a line holding text
    /// (since the last line typed there).</summary>
    public bool WaitFor(string text, double seconds)
    {
        return GameRun.RunUntil(() => { lock (lines) return lines.FindIndex(since, l => l.Contains(text)) >= 0; }, seconds);
    }

    public void Dispose()
    {
        try { process.Kill(true); } catch (InvalidOperationException) { }
        process.Dispose();
    }
}
