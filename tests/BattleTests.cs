/*
 * xUnit facts that play battles through the World harness: each starts a new game, places
 * monsters, runs scripts of wait, click and drag steps, then checks the singletons (GAMEManager,
 * UIBattle, UICardSelection, UIPlayer, UIWin, StatisticsManager) and the drawn screen text. Meet
 * and Attack are the shared steps: Meet leads into a battle with weakened monsters, and Attack
 * waits for a ready hand and plays one attack card. The facts follow a battle through winning,
 * reviving, choosing a reward and handling a full hand, and most end with World.NoErrors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>Meets the monster ahead and waits for the first hand of cards.</summary>
    public static UIMonster Meet(string monster, int hp = 1)
    {
        // Clears the map so that only the placed monster is met; every caller runs World.NewGame
        // first.
        World.ClearMap();
        var unit = World.Place<UIMonster>(monster, 2);
        World.Do("wait 3.5\nclick Exit\nwait 0.5");
        // Lowering every monster's current HP to hp (1 by default) lets the single Attack the
        // facts play end the fight.
        foreach (var u in UIBattle.instance.GetMonsters()) u.currHealthPoint = hp;
        World.Do("wait 0.05");
        return unit;
    }

    public static void Attack()
    {
        // Polls in steps of 0.5 s, at most 20 times (10 s of game time), until the selection is
        // open and every card in it is usable; after the last try it goes on either way.
        for (int i = 0; i < 20 && !(UICardSelection.instance.isOpened && UICardSelection.instance.cards.All(c => c.isUsable)); i++)
            World.Do("wait 0.5");
        // First throws when the hand holds no attack card, failing the test here; the drop point
        // 540,1400 is used for every card play in these facts.
        var card = UICardSelection.instance.cards.First(c => c.cardType == CardType.Attack);
        World.Do("drag " + card.name + " 540 1400\nwait 6");
    }

    [Fact]
    public void AMonsterFadesIntoBattleAndTheLastMonsterDownWins()
    {
        World.NewGame();
        World.ClearMap();
        // The monster at -2 must stay out of the battle, hidden while it runs and shown again
        // after; the group at 2 is the one fought.
        var behind = World.Place<UIMonster>("Slime", -2);
        var group = World.Place<UIMonster>("Slimes", 2);
        World.Do("wait 3.5\nclick Exit\nwait 0.55");
        Assert.Equal(GameState.Battle, GAMEManager.instance.gameState);
        Assert.False(behind.gameObject.activeSelf);
        Assert.True(group.gameObject.activeSelf);
        Assert.Equal(2, UIBattle.instance.GetMonsters().Count);
        Assert.Contains("Slime HP: 12/12", World.Screen);
        Assert.Equal(3, UICardSelection.instance.cards.Count);
        Assert.Equal(4, UIPlayer.instance.battleCards.Count);

        var target = UIBattle.instance.GetMonsters()[0];
        // At 1 HP the first slime dies to one attack, leaving the other, whose turn then brings
        // the player below 50.
        target.currHealthPoint = 1;
        Attack();
        Assert.Single(UIBattle.instance.GetMonsters());
        Assert.False(UIWin.instance.isOpened);
        Assert.True(UIPlayer.instance.currHealthPoint < 50);

        UIBattle.instance.GetMonsters()[0].currHealthPoint = 1;
        World.Do("wait 1");
        Attack();
        Assert.True(UIWin.instance.isOpened);
        Assert.Equal(GameState.Reward, GAMEManager.instance.gameState);
        Assert.Equal(1, StatisticsManager.instance.currPlayStatistics.GetValue("WinBattle"));
        Assert.Equal(2, StatisticsManager.instance.currPlayStatistics.GetValue("KillMonster", "Slime"));

        World.Do("click DiscardAll\nwait 6");
        // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
        // that the group was destroyed after the reward.
        Assert.True(group == null);
        Assert.True(behind.gameObject.activeSelf);
        Assert.False(UIBattle.instance.isOpened);
        Assert.Equal(GameState.Play, GAMEManager.instance.gameState);
        Assert.Equal(600f, UIPlayer.instance.velocity.y);
        World.NoErrors();
    }

    [Fact]
    public void AShieldCardTakesABiteAndWhenThePlayerAndTheLastMonstersFallTogetherContinueReachesTheWin()
    {
        World.NewGame();
        Meet("Slimes");
        var player = UIPlayer.instance;
        // With 2 HP the 6 damage counted below kills the player, while the damage over time on the
        // slimes kills them too, so both sides fall in one turn.
        player.currHealthPoint = 2;
        foreach (var slime in UIBattle.instance.GetMonsters())
        {
            slime.minAttackDamage = slime.maxAttackDamage = 0;
            slime.AddBuff(new Buff(player, BuffType.ContinuousDamage, 5) { startTurn = 0 });
            player.AddBuff(new Buff(slime, BuffType.ContinuousDamage, 5) { startTurn = 0 });
        }
        World.Do("wait 2\ndrag Shield 540 1400\nwait 6");
        // the shield card took one of the two bites of 1; the other and the damage over time of 5 landed
        Assert.Equal(6, StatisticsManager.instance.currPlayStatistics.GetValue("DamagedValue"));
        Assert.True(StageManager.instance.gameOver.isOpened);
        // Reviving after that double fall goes straight to the win, with the player's HP back at
        // 50.
        World.Do("click Revive\nwait 3");
        Assert.True(UIWin.instance.isOpened);
        Assert.Equal(GameState.Reward, GAMEManager.instance.gameState);
        Assert.Equal(50, player.currHealthPoint);
        World.NoErrors();
    }

    [Fact]
    public void WithNoCardsLeftTurnsPlayAtDoubleSpeed()
    {
        World.NewGame();
        // 50 HP keeps the slime alive through the card, so the battle goes on after the hand is
        // emptied.
        Meet("Slime", 50);
        var card = UICardSelection.instance.cards.First(c => c.cardType == CardType.Attack);
        World.Do("drag " + card.name + " 540 1400");
        // Clearing battleCards right after the drag leaves no cards for the turns that follow.
        UIPlayer.instance.battleCards.Clear();
        World.Do("wait 8");
        Assert.Equal(2f, Time.timeScale);
        Assert.False(UICardSelection.instance.isOpened);
    }

    [Fact]
    public void AChosenRewardIsTakenOrAllDiscardedAndTheRunGoesOn()
    {
        World.NewGame();
        Meet("Slime");
        Attack();
        World.Do("wait 1");
        var rewards = UIWin.instance.cards.ToList();
        // Clicking the second reward and then the first leaves only the first selected, since a
        // new choice drops the previous one.
        World.Do("click " + rewards[1].name + "\nclick " + rewards[0].name + "\nwait 0.2");
        Assert.True(rewards[0].isSelected);
        Assert.False(rewards[1].isSelected);
        World.Do("click Take\nclick DiscardAll\nwait 4");
        // Taking one reward raises the held cards to 8; in the second battle nothing is taken, so
        // DiscardAll keeps the count at 8.
        Assert.Equal(8, UIPlayer.instance.currCardCount);
        Assert.Contains(rewards[0], UIPlayer.instance.haveCardList);
        Assert.Equal(GameState.Play, GAMEManager.instance.gameState);
        Assert.Equal(600f, UIPlayer.instance.velocity.y);

        Meet("Slime");
        Attack();
        World.Do("wait 1\nclick DiscardAll\nwait 4");
        Assert.Equal(8, UIPlayer.instance.currCardCount);
        Assert.False(UIBattle.instance.isOpened);
        World.NoErrors();
    }

    [Fact]
    public void AFullHandOpensTheAlertToDiscardOrReplaceThroughTheCardList()
    {
        World.NewGame();
        // A cap of 7 means the starting hand is already full, so Take opens the full-hand alert
        // instead of adding the card.
        UIPlayer.instance.maxCardCount = 7;
        Meet("Slime");
        Attack();
        World.Do("wait 1");
        var reward = UIWin.instance.cards[0];
        World.Do("click " + reward.name + "\nclick Take\nwait 0.5");
        Assert.True(StageManager.instance.alertFullCard.isOpened);
        Assert.Contains("Count: 7/7", World.Screen);
        World.Do("click Replace\nwait 0.5");
        Assert.True(UICardList.instance.isOpened);
        var removed = UIPlayer.instance.haveCardList[0];
        World.Do("click " + removed.name + "\nwait 0.5");
        Assert.Contains("Remove: Remove", World.Screen);
        // Removing the chosen card makes room for the reward, so the count stays at 7 and the
        // reward is held.
        World.Do("click Remove\nwait 5");
        Assert.Equal(7, UIPlayer.instance.currCardCount);
        Assert.Contains(reward, UIPlayer.instance.haveCardList);
        Assert.Equal(GameState.Play, GAMEManager.instance.gameState);
        World.NoErrors();
    }
}
