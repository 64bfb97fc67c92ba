/*
 * Checks the options panel from the menu and during play, the Escape key, and the Play Games
 * achievements and leaderboard. World scripts press buttons and the screen text is searched for
 * labels. Printed captures whatever a script writes to the console, such as opened URLs and Play
 * Games calls. The settings test restarts with World.ToMenu(true) to confirm that the choices
 * persist.
 */
using System;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class OptionTests
{
    /// <summary>
    /// Console output is redirected only for the duration of the script, and the finally block
    /// restores the previous writer even if the script throws.
    /// </summary>
    static string Printed(string script)
    {
        var before = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { World.Do(script); }
        finally { Console.SetOut(before); }
        return output.ToString();
    }

    [Fact]
    public void OptionsPauseToggleSoundAndVibrationForTheNextStartAndCycleTheLanguage()
    {
        World.ToMenu();
        World.Do("click Option\nwait 0.5");
        // The options panel pauses Unity time as well as TimeManager, and closing it restores
        // both.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(TimeState.Pause, TimeManager.timeState);
        Assert.Contains("SoundValue: on", World.Screen);
        Assert.Contains("LanguageValue: English", World.Screen);
        World.Do("click Sound\nclick Vibration\nwait 0.2");
        Assert.Contains("SoundValue: off", World.Screen);
        Assert.Contains("VibrationValue: off", World.Screen);
        World.Do("click LanguageNext\nwait 0.1");
        Assert.Contains("LanguageValue: 한국어", World.Screen);
        Assert.Contains("NewGame: 새 게임", World.Screen);
        Assert.Contains("Continue: 이어하기", World.Screen);
        Assert.Equal("닉네임은 글자나 숫자 세 개 이상이어야 합니다.", LocalizationManager.instance.GetText("NameDesc"));
        World.Do("click LanguagePrev\nwait 0.1");
        Assert.Contains("NewGame: New game", World.Screen);
        World.Do("click LanguagePrev\nwait 0.1");
        // Two steps back from Korean land on Korean again, so the language list wraps.
        Assert.Contains("LanguageValue: 한국어", World.Screen);
        World.Do("click Review\nwait 0.2");
        // Confirming the review prompt prints an "[open url]" line for the store page.
        Assert.Contains("[open url] market://details?id=", Printed("click OK\nwait 0.2"));
        World.Do("click Close\nwait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(TimeState.Play, TimeManager.timeState);

        // The restart with true keeps the saved preferences, as the mute flags and the Korean menu
        // text show.
        World.ToMenu(true);
        Assert.True(SoundManager.instance.soundMute);
        Assert.True(SoundManager.instance.vibrationMute);
        Assert.Contains("NewGame: 새 게임", World.Screen);
        World.NoErrors();
    }

    [Fact]
    public void InPlayTheOptionsOpenOnResumeAndGoBackToTheMenu()
    {
        World.NewGame();
        // Resuming after a pause brings up the options panel with time stopped instead of going
        // straight back to play.
        World.Do("pause\nwait 0.2\nresume\nwait 0.5");
        Assert.NotNull(UIOption.instance);
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("GoToMain: Main menu", World.Screen);
        World.Do("click GoToMain\nwait 3");
        Assert.Contains("NewGame: New game", World.Screen);
        Assert.Equal(1f, Time.timeScale);
        World.NoErrors();
    }

    [Fact]
    public void EscapeClosesThePanelOnTopOrAsksToQuit()
    {
        World.ToMenu();
        World.Do("click Option\nwait 0.5\nkey escape\nwait 0.5");
        // The first Escape closes the options panel. With nothing open, the next one asks to quit,
        // the one after that dismisses the question, and confirming with OK sets
        // Host.quitRequested.
        Assert.Null(UIOption.instance);
        World.Do("key escape\nwait 0.5");
        Assert.Contains("QuitGame: Quit the game?", World.Screen);
        World.Do("key escape\nwait 0.5");
        Assert.DoesNotContain("QuitGame", World.Screen);
        World.Do("key escape\nwait 0.5\nclick OK\nwait 0.2");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void AchievementsAndTheLeaderboardGoToPlayGames()
    {
        World.ToMenu();
        StatisticsManager.instance.InitStatistics(true);
        StatisticsManager.instance.AddStatistics("UseOasis");
        // One UseOasis sets achievement 10 to 100 percent, while one Death sets achievement 14 to
        // only 10 percent.
        Assert.Equal(100.0, PlayGamesPlatform.Instance.achievements["ACHIEVEMENT_ID_10"]);
        StatisticsManager.instance.AddStatistics("Death");
        Assert.Equal(10.0, PlayGamesPlatform.Instance.achievements["ACHIEVEMENT_ID_14"]);
        GAMEManager.instance.totalScore = 120;
        SocialManager.instance.ReportMyScore();
        Assert.Contains("ACHIEVEMENT_ID_10 100%", Printed("click Achievements"));
        Assert.Contains("LEADERBOARD_ID 120", Printed("click Leaderboard"));

        World.ToMenu(true);
        StatisticsManager.instance.InitStatistics(true);
        // After a restart the total keeps the earlier UseOasis, while the current-play counter
        // starts again at 0.
        Assert.Equal(1, StatisticsManager.instance.totalPlayStatistics.GetValue("UseOasis"));
        Assert.Equal(0, StatisticsManager.instance.currPlayStatistics.GetValue("UseOasis"));

        StatisticsManager.instance.InitStatistics(false);
        DataManager.instance.SaveUserData();
        // After InitStatistics(false) and a save, the loaded statistics still hold the single
        // UseOasis.
        Assert.Equal(1, DataManager.instance.LoadStatistics().GetValue("UseOasis"));
    }
}
