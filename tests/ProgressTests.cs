/*
 * Follows a run across stages and deaths. One test beats the first boss, takes a reward card and
 * an HP upgrade, moves on to Canyon, returns to the menu and continues from the save, then beats
 * the next boss to reach the score board. Another dies on a hazard, revives once, then dies with
 * no revive left and finishes through the score board back to the menu. The third checks that a
 * revival during a battle takes effect only at the next turn.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests
{
    /// <summary>
    /// Meets a boss, attacks and waits a second, which in these tests ends with UIWin open.
    /// </summary>
    static void WinBoss()
    {
        BattleTests.Meet("Boss");
        BattleTests.Attack();
        World.Do("wait 1");
    }

    [Fact]
    public void ClearingAStageUpgradesSavesAndLoadsTheNextWithTheKeptCardsAndContinueResumesIt()
    {
        World.NewGame();
        WinBoss();
        Assert.True(UIWin.instance.winBoss);
        string reward = UIWin.instance.cards[0].name;
        // The boss reward is expected to be one of three named cards.
        Assert.Contains(reward, new[] { "SidestepAttack", "Counter", "Protective" });
        World.Do("click " + reward + "\nclick Take\nwait 5");
        Assert.True(StageManager.instance.clearStage.isOpened);
        Assert.Contains("HpUp: HP | +10", World.Screen);
        int hp = UIPlayer.instance.currHealthPoint;
        World.Do("click HpUp\nwait 5");
        Assert.Contains("StageName: Canyon", World.Screen);
        // The upgrade raises both the maximum and the current HP by 10, so the maximum becomes 60.
        Assert.Contains("HP: " + (hp + 10) + "/60", World.Screen);
        Assert.Equal(8, UIPlayer.instance.currCardCount);
        Assert.Contains(UIPlayer.instance.haveCardList, c => c.name == reward);
        // Clearing the first stage is recorded under the part "0", and the next stage starts
        // without the first tutorial.
        Assert.Equal(1, StatisticsManager.instance.currPlayStatistics.GetValue("ClearStage", "0"));
        Assert.DoesNotContain("Tutorial1:", World.Screen);

        World.Do("click Option\nwait 0.5\nclick GoToMain\nwait 4");
        // The menu's Continue button names the saved stage, and continuing restores its HP cap,
        // card count and upgrade.
        Assert.Contains("Continue: Continue | <size=40>(Canyon)</size>", World.Screen);
        World.Do("click Continue\nwait 5");
        Assert.Contains("StageName: Canyon", World.Screen);
        Assert.Contains("/60", World.Screen);
        Assert.Equal(8, UIPlayer.instance.currCardCount);
        Assert.Equal(10, UIPlayer.instance.healthUpgrade);

        WinBoss();
        Assert.True(StageManager.instance.scoreBoard.isOpened);
        Assert.Contains("ClearTitle:", World.Screen);
        World.NoErrors();
    }

    [Fact]
    public void DeathOpensGameOverWhereContinueRevivesOnceAndFinishOpensTheScoreBoard()
    {
        World.NewGame();
        World.ClearMap();
        var player = UIPlayer.instance;
        player.currHealthPoint = 3;
        World.Place<UIEffecterObject>("Hazard", 2);
        World.Do("wait 1");
        Assert.Equal(GameState.GameOver, GAMEManager.instance.gameState);
        Assert.True(StageManager.instance.gameOver.isOpened);
        Assert.Contains("Revive: Continue", World.Screen);
        World.Do("click Revive\nwait 1");
        // Reviving restores full HP, puts the game back into Play and sets the running speed back
        // to 600.
        Assert.Equal(50, player.currHealthPoint);
        Assert.Equal(GameState.Play, GAMEManager.instance.gameState);
        Assert.Equal(600f, player.velocity.y);

        // With gameCount set to fullGameCount, the next death leaves it at 0 and the game-over
        // panel offers no Revive button, only Finish.
        GAMEManager.instance.gameCount = GAMEManager.instance.fullGameCount;
        player.currHealthPoint = 3;
        World.Place<UIEffecterObject>("Hazard", 2);
        World.Do("wait 1");
        Assert.Equal(0, GAMEManager.instance.gameCount);
        Assert.True(StageManager.instance.gameOver.isOpened);
        Assert.Equal(0, player.currHealthPoint);
        Assert.DoesNotContain("Revive:", World.Screen);
        World.Do("click Finish\nwait 4");
        Assert.Contains("GameOverTitle:", World.Screen);
        // The score board shows a death penalty of −200, and the displayed total matches
        // GAMEManager.totalScore.
        Assert.Contains("DeathScore: -200", World.Screen);
        Assert.Contains("TotalScoreValue: " + GAMEManager.instance.totalScore, World.Screen);
        World.Do("click ScoreOK\nwait 4");
        Assert.Contains("NewGame: New game", World.Screen);
        World.NoErrors();
    }

    [Fact]
    public void ARevivalInBattleComesAtTheNextTurn()
    {
        World.NewGame();
        BattleTests.Meet("Slime", 50);
        UIPlayer.instance.currHealthPoint = 1;
        BattleTests.Attack();
        World.Do("wait 2");
        Assert.True(StageManager.instance.gameOver.isOpened);
        World.Do("click Revive\nwait 0.5");
        // Right after the revive click, HP is still 0; two seconds later it is back to 50, still
        // in battle, with the card selection open.
        Assert.Equal(0, UIPlayer.instance.currHealthPoint);
        World.Do("wait 2");
        Assert.Equal(50, UIPlayer.instance.currHealthPoint);
        Assert.Equal(GameState.Battle, GAMEManager.instance.gameState);
        Assert.True(UICardSelection.instance.isOpened);
        World.NoErrors();
    }
}
