using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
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
/// menu; the update window for a newer server version; with no server, the try-again window; the
/// connection's reads, sends and main-thread queue under threads.
/// Each launch resets the engine and builds the scenes from the start's scene table.
/// </summary>
[Collection("Scenes")]
public class LaunchTests : GameTest
{
    string Accounts => Path.Combine(dir, "accounts.json");

    [Fact]
    public void LogoSceneLoadsAutoLoginAndWithNoServerTheTryAgainWindowOpens()
    {
        Launch(GameRun.FreePort());
        var loaded = new System.Collections.Generic.List<string>();
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        Assert.True(GameRun.RunUntil(() => SceneManager.GetActiveScene().name == "AutoLogin", 2));
        Assert.Equal(new[] { "LogoScene", "AutoLogin" }, loaded);

        WindowsOpener tryAgain = AutoLogin_Scene.P.tryAgainWindow;
        Assert.True(GameRun.RunUntil(() => tryAgain.isOpen, 10));
        Assert.Contains(Title(tryAgain), new[] { "Connection Faild! Please Try Again", "Check Your Internet Connection" });

        // An auto-hiding message closes in its time; a dialog that waits for OK stays up past the close an earlier
        // auto-hiding message had set.
        MessageBox.p.Show_AutoHide("Not enough coins!", 0.5f);
        Assert.True(GameRun.RunUntil(() => !MessageBox.p.UIParent.activeSelf, 10));
        MessageBox.p.Show_AutoHide("Not enough coins!", 0.5f);
        MessageBox.p.Show("Check Your Internet Connection");
        float until = Time.time + 1.5f;
        GameRun.RunUntil(() => Time.time > until, 10);
        Assert.True(MessageBox.p.UIParent.activeSelf);
    }

    [Fact]
    public void FirstLaunchMakesAnAccountAndTheNextLaunchLogsInToIt()
    {
        StartServer();
        Launch(server.Port);
        Assert.True(GameRun.RunUntil(GameRun.InMainMenu, 20));
        JObject account = (JObject)((JArray)JObject.Parse(File.ReadAllText(Accounts))["accounts"]).Single();
        string token = (string)account["Token"];
        Assert.Equal(token, PlayerPrefs.GetString("TOKEN", "NO_TOKEN"));
        Assert.Equal((string)account["Nickname"], UpPanel.P.userName.text);
        Assert.Equal(((long)account["Coins"]).ToString("N0", System.Globalization.CultureInfo.InvariantCulture), UpPanel.P.coin.text);
        GameRun.StopGame();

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
        Assert.True(GameRun.RunUntil(GameRun.InMainMenu, 20));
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
        Assert.True(GameRun.RunUntil(() => AutoLogin_Scene.P != null && AutoLogin_Scene.P.UpdateWindow.isOpen, 10));
        GameRun.StopGame();

        server.Stop();
        Launch(server.Port);
        Assert.True(GameRun.RunUntil(() => AutoLogin_Scene.P != null && AutoLogin_Scene.P.tryAgainWindow.isOpen, 10));
        Assert.False(GameNetwork.IsLogin());
    }

    [Fact]
    public void TextWidgetsAddedToAScreenTakeTheirSettingsFromTheStart()
    {
        Launch(GameRun.FreePort());
        GameRun.RunUntil(() => false, 0.2);

        // An outline set on the text's effect is on its material once the effect has started.
        var title = new GameObject("Title", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        title.text = "Commander";
        title.gameObject.AddComponent<TextMeshProEffect>().enableOutLine = true;
        GameRun.RunUntil(() => false, 0.2);
        Assert.Equal(0.25f, title.fontMaterial.GetFloat(ShaderUtilities.ID_OutlineWidth));

        // A fitter with only a maximum width keeps the height it was given.
        var badge = new GameObject("Badge", typeof(RectTransform));
        badge.SetActive(false);
        badge.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 60f);
        var fitter = badge.AddComponent<SizeFiterWithText>();
        fitter.refreshTextMesh = title;
        fitter.maxSize = new Vector2(400f, 0f);
        badge.SetActive(true);
        Assert.Equal(60f, badge.GetComponent<RectTransform>().sizeDelta.y);

        // Looking a component up by the object's name: an object without it gives none.
        Assert.Same(title, Utility.Find<TextMeshProUGUI>("Title"));
        Assert.Null(Utility.Find<UnityEngine.UI.Button>("Title"));
    }

    [Fact]
    public void UnderACommaDecimalLocaleTheVersionCheckAndTheServersNumbersReadAsSent()
    {
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo before = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = comma;
        try
        {
            StartServer();
            server.LastVersion = 2.5f;
            Launch(server.Port);
            Assert.True(GameRun.RunUntil(() => AutoLogin_Scene.P != null && AutoLogin_Scene.P.UpdateWindow.isOpen, 10));
            Assert.Equal(0.01f, GameNetwork.RemoteKeyValueFloat("coinGemRate"));
        }
        finally
        {
            CultureInfo.CurrentCulture = before;
        }
    }

    [Fact]
    public void MainThreadActionsQueuedFromManyThreadsAllRunThoughOneThrows()
    {
        Launch(GameRun.FreePort());
        Assert.True(GameRun.RunUntil(() => GameNetwork.instance != null, 2));
        int ran = 0;
        bool failed = false;
        GameNetwork.UnityAction(() => throw new InvalidOperationException("a failing action"));
        var go = new ManualResetEventSlim();
        Thread[] threads = Enumerable.Range(0, 8).Select(_ => new Thread(() =>
        {
            go.Wait();
            try { for (int i = 0; i < 100000; i++) GameNetwork.UnityAction(() => ran++); }
            catch (Exception) { failed = true; }
        }) { IsBackground = true }).ToArray();
        Array.ForEach(threads, t => t.Start());
        go.Set();
        Assert.True(GameRun.RunUntil(() => ran == 800000, 10));
        Assert.False(failed);
    }

    [Fact]
    public void TwoPacketsThatOneReadCompletesAreHandledInTheirOrder()
    {
        using TcpClient game = Connect(out TcpListener listener);
        // The first packet is long to parse, the second short; one write brings both.
        byte[] first = Packet(1, "First", new string('x', 2000000)), second = Packet(2, "Second", "");
        game.GetStream().Write(first.Concat(second).ToArray());
        Assert.True(GameRun.RunUntil(() => GameNetwork.instance.GetNickname() != null, 5));
        GameRun.RunUntil(() => false, 1);
        Assert.Equal("Second", GameNetwork.instance.GetNickname());
        listener.Stop();
    }

    [Fact]
    public void FramesSentAtOnceFromManyThreadsReachTheServerWhole()
    {
        using TcpClient game = Connect(out TcpListener listener);
        for (int i = 0; i < 8; i++)
        {
            DataFrame frame = new DataFrame { packetType = "ACTION", body = "CLIENT_INFO" };
            frame.SetValue("data", Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(1500000)));
            GameNetwork.ForceSendFrame(frame, false);
        }
        // The server reads only once every sender has its frame on the way.
        Thread.Sleep(1000);
        NetworkStream stream = game.GetStream();
        stream.ReadTimeout = 10000;
        int whole = 0;
        while (whole < 8)
        {
            int length = BitConverter.ToInt32(Read(stream, 4));
            Assert.InRange(length, 0, 4000000);
            if (length > 0 && GroupFrame.Parse(Gunzip(Read(stream, length))).GetFrames()[0].body == "CLIENT_INFO")
            {
                whole++;
            }
        }
        listener.Stop();
    }

    /// <summary>A bare server that the launched game connects to; returns its side once the game's handshake is read.</summary>
    TcpClient Connect(out TcpListener listener)
    {
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Launch(((IPEndPoint)listener.LocalEndpoint).Port);
        TcpListener server = listener;
        Assert.True(GameRun.RunUntil(server.Pending, 10));
        TcpClient game = listener.AcceptTcpClient();
        Assert.True(GameRun.RunUntil(() => GameNetwork.instance.realStatus == GameNetwork.ConnectionStatus.ConnectedWaitForData, 10));
        Read(game.GetStream(), BitConverter.ToInt32(Read(game.GetStream(), 4)));
        return game;
    }

    /// <summary>A packet as the server sends it: a group (id) holding the frame that changes the nickname, padded.</summary>
    static byte[] Packet(int id, string nickname, string padding)
    {
        DataFrame frame = new DataFrame { packetType = "ACTION", body = "EDITOR_CHANGE_MAINDATA" };
        frame.SetValue("key", "Nickname");
        frame.SetValue("value", nickname);
        frame.SetValue("padding", padding);
        var payload = new MemoryStream();
        using (var gzip = new System.IO.Compression.GZipStream(payload, System.IO.Compression.CompressionMode.Compress))
        {
            gzip.Write(System.Text.Encoding.UTF8.GetBytes(new GroupFrame(frame) { id = id }.ToString()));
        }
        byte[] body = payload.ToArray();
        return BitConverter.GetBytes(body.Length).Concat(body).ToArray();
    }

    static string Gunzip(byte[] data)
    {
        using var gzip = new System.IO.Compression.GZipStream(new MemoryStream(data), System.IO.Compression.CompressionMode.Decompress);
        using var reader = new StreamReader(gzip);
        return reader.ReadToEnd();
    }

    static byte[] Read(NetworkStream stream, int count)
    {
        byte[] data = new byte[count];
        stream.ReadExactly(data);
        return data;
    }

    void StartServer()
    {
        server = GameRun.StartServer(dir);
    }

    void Launch(int port)
    {
        GameRun.Launch(dir, port);
    }

    static string Title(WindowsOpener window) =>
        window.GetComponent<ElementRefrence>().GetElement<TextMeshProUGUI>("title").text;
}
