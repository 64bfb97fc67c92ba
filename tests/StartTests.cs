/*
 * Checks the start of the game. The first launch shows the privacy notice, then touch-to-start,
 * then the menu with Continue disabled, and a restart that keeps saved data skips the notice.
 * Another test checks that an older stored data version is moved to 1.0 before touch-to-start
 * appears. The last test starts a new game through the loading screen and checks the HUD, the
 * first tutorial, the spawned map objects and the player's advance.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartShowsPrivacyThenTouchToStartThenTheMenu()
    {
        World.Start();
        World.Do("wait 1");
        Assert.Contains("PrivacyDesc:", World.Screen);
        // Touch-to-start appears only after the privacy notice is accepted.
        Assert.DoesNotContain("TouchToStart", World.Screen);
        World.Do("click OK\nwait 1");
        Assert.Contains("TouchToStart: touch to start", World.Screen);
        World.Do("click TouchToStart\nwait 2");
        string screen = World.Screen;
        Assert.Contains("NewGame: New game", screen);
        Assert.Contains("Continue: Continue (disabled)", screen);
        Assert.Equal(GameState.Main, GAMEManager.instance.gameState);

        World.Start(true);
        World.Do("wait 1");
        Assert.DoesNotContain("PrivacyDesc:", World.Screen);
        Assert.Contains("TouchToStart: touch to start", World.Screen);
        World.NoErrors();
    }

    [Fact]
    public void AnOlderDataVersionIsUpdatedBeforeTheIntroGoesOn()
    {
        World.Reset();
        // Marking the game as already started with data version 0.9 makes the intro update the
        // version to 1.0 before showing touch-to-start.
        CryptedPlayerPrefs.SetInt("IsFirst", 1);
        CryptedPlayerPrefs.SetString("DataVersion", "0.9");
        World.Start(true);
        World.Do("wait 1");
        Assert.Contains("TouchToStart: touch to start", World.Screen);
        Assert.Equal("1.0", CryptedPlayerPrefs.GetString("DataVersion"));
    }

    [Fact]
    public void NewGameLoadsThePlaySceneWithTheHudAndTheFirstTutorial()
    {
        World.ToMenu();
        World.Do("click NewGame\nwait 0.5");
        Assert.Contains("Loading: Loading...", World.Screen);
        World.Do("wait 4");
        string screen = World.Screen;
        Assert.Contains("StageName: Dunes", screen);
        Assert.Contains("HP: 50/50", screen);
        Assert.Contains("ATK: 5~8", screen);
        Assert.Contains("CardCountValue: 7", screen);
        Assert.Contains("AtkCards: x4", screen);
        Assert.Contains("Tutorial1:", screen);
        Assert.Contains("panels: Tutorial", screen);
        World.Do("click Next\nclick Exit\nwait 1");
        // Once the tutorial is closed, the map has spawned more than ten objects.
        Assert.True(StageManager.instance.objectRoot.childCount > 10);
        World.ClearMap();
        int row = UIPlayer.instance.blockPositionY;
        World.Do("wait 1");
        // On a cleared map the player advances three rows in one second.
        Assert.Equal(row + 3, UIPlayer.instance.blockPositionY);
        World.NoErrors();
    }
}
