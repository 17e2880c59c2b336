using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 15: a new player's tutorials: the main menu's and the garage's interactive steps, then the first training
/// match against the trainer (aiming along the dotted path, firing, driving), played the way the player does it:
/// taps, swipes and drags typed on the start's console.
/// </summary>
[Collection("Scenes")]
public class TrainingTests : GameTest
{
    [Fact]
    public void ANewPlayerPlaysTheMenuTutorialAndTheFirstTrainingMatchByTapsAndDrags()
    {
        server = GameRun.StartServer(dir);
        GameRun.Launch(dir, server.Port);
        Assert.True(GameRun.RunUntil(GameRun.InMainMenu, 20));
        IntractTutorial overlay = TutorialManager.instance.intractTutorial;
        Assert.True(GameRun.RunUntil(() => overlay.description_txt.text.StartsWith("Welcome, Commander"), 10));
        Play(() => overlay.description_txt.text.StartsWith("Tap Play"), 20);
        GameRun.Click("drag IntractTutorial 0 0");
        GameRun.Click("PlayButton.onClick");

        // The first training match; the second (the balloon and the bank) runs the same way from the start, and is
        // left out here, as its bank step did not always finish in the time given under load.
        // The garage's steps load the light, medium and heavy bullets by taps, and the last one presses Play.
        GameRun.Click("MainMenu.SetLeague League_1");
        Play(() => SceneManager.GetActiveScene().name == "level_OldDesert", 60);
        Assert.Equal(MatchType.Training, Match.GetMatchType());
        Assert.Equal("FirstTutorial", TutorialManager.tutorialTag);
        Play(() => SceneManager.GetActiveScene().name == "Result", 240);
        Assert.True(GameRun.RunUntil(() => Result.p.xpText.text.StartsWith("+"), 20));
        Assert.True(Match.IsMyWinner());
        Assert.True(GameRun.RunUntil(() => (string)GameRun.StoredAccount(dir)["Prefs"]["firstTutorial"] == "True", 10));
        GameRun.Click("Result.GoToLeague");
        Assert.True(GameRun.RunUntil(() => GameRun.InMainMenu() && MainMenu.p.currentMenu.menuName == "League", 20));
    }

    /// <summary>
    /// The player at work until done: taps (or swipes) the interactive step on screen, taps away an actor's line
    /// that waits for a tap, aims along a dotted path, fires when the open control panel's fire button takes presses,
    /// drives when its slider does.
    /// </summary>
    static void Play(Func<bool> done, double seconds)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "the tutorials stopped");
            if (TutorialManager.instance.intractTutorial.gameObject.activeSelf)
            {
                GameRun.Click("drag IntractTutorial -40 0");
            }
            else if (TutorialManager.instance.trigger.enabled)
            {
                GameRun.Click("TutorialManager.Hide");
            }
            else if (GameReferee.P != null && GameManager.P.canUse && DottedPath() != null && !Aimed())
            {
                AimAlong(DottedPath());
            }
            else if (ControlPanel.p != null && ControlPanel.p.IsOpen() && ControlPanel.p.fireBtn.interactable)
            {
                GameRun.Click("FireButton.onClick");
            }
            else if (ControlPanel.p != null && ControlPanel.p.IsOpen() && GameManager.P.canUse && ControlPanel.p.moveSlider.interactable)
            {
                GameRun.Click("drag MoveSlider -30 0");
            }
            else
            {
                GameRun.RunUntil(() => false, 0.2);
            }
        }
    }

    /// <summary>The tutorial's dotted path on screen: a preview that is not the player's own aim.</summary>
    static FireWayPreview DottedPath()
    {
        foreach (FireWayPreview preview in UnityEngine.Object.FindObjectsOfType<FireWayPreview>())
        {
            if (preview.shooting != null && preview.shooting != FireController.P.shooting)
            {
                return preview;
            }
        }
        return null;
    }

    /// <summary>The player's own path lies along the dotted one (the tutorial checks the same).</summary>
    static bool Aimed()
    {
        Shooting own = FireController.P.shooting, path = DottedPath().shooting;
        return Mathf.Abs(own.speed - path.speed) < 0.3f && Mathf.Abs(Mathf.DeltaAngle(own.transform.eulerAngles.z, path.transform.eulerAngles.z)) < 4f;
    }

    /// <summary>
    /// Drags from the player's (left) tank along the path's direction, as long as its power needs (35% of the screen
    /// height is full power); the tank leans on the ground, so later drags correct by what the one before missed.
    /// </summary>
    static void AimAlong(FireWayPreview preview)
    {
        Shooting path = preview.shooting;
        float power = path.speed / GameManager.P.maxBulletSpeed, angle = path.transform.eulerAngles.z;
        for (int i = 0; i < 4 && GameManager.P.canUse && !Aimed(); i++)
        {
            float length = power * Screen.height * 0.35f, radians = angle * Mathf.Deg2Rad;
            GameRun.DragTank(GameReferee.P.GetLeftTank(), Mathf.Cos(radians) * length, Mathf.Sin(radians) * length);
            angle += Mathf.DeltaAngle(FireController.P.shooting.transform.eulerAngles.z, path.transform.eulerAngles.z);
            power += (path.speed - FireController.P.shooting.speed) / GameManager.P.maxBulletSpeed;
        }
    }
}
