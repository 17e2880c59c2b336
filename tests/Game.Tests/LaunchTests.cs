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
