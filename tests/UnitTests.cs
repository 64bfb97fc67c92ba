/*
 * Checks the battle rules through full game runs: damage, buffs, effects that last over turns,
 * healing and the play statistics that count them. Each test calls Battle to start a new game and
 * meet a slime, then fixes both attack ranges so every roll is known ahead. The tests hit, heal
 * and end turns, then check health, state and statistics.
 */
using UnityEngine;
using Xunit;

public class UnitTests
{
    /// <summary>
    /// Static, so each test gets them again from Battle.
    /// </summary>
    static UIMonster slime;
    static UIPlayer player;

    static void Battle()
    {
        World.NewGame();
        slime = BattleTests.Meet("Slime", 20);
        player = UIPlayer.instance;
        // With min equal to max, each random roll gives exactly this value.
        player.minAttackDamage = player.maxAttackDamage = 10;
        slime.minAttackDamage = slime.maxAttackDamage = 4;
    }

    /// <summary>
    /// Reads a running total from the current play's statistics.
    /// </summary>
    static int Stat(string name) { return StatisticsManager.instance.currPlayStatistics.GetValue(name); }

    [Fact]
    public void AHitRollsTheAttackCountsItNeverGoesBelowZeroAndRemovesTheMonster()
    {
        Battle();
        // The player's 10 at 150 percent is 15, so the slime's 20 drops to 5.
        slime.SetDamage(new Damage(DamageType.Critical, player, 150));
        Assert.Equal(5, slime.currHealthPoint);
        Assert.Equal(15, Stat("AttackValue"));
        player.AddBuff(new Buff(player, BuffType.AttackUp, 2));
        // 18 equals (10 + 2) × 150 percent.
        Assert.Equal(18, player.GetRandomDamage(150));
        player.SetDamage(new Damage(DamageType.Normal, slime, 100));
        // The player starts at 50 (see the other test), so a 4 hit leaves 46.
        Assert.Equal(46, player.currHealthPoint);
        Assert.Equal(4, Stat("DamagedValue"));

        slime.SetDamage(new Damage(DamageType.Normal, player, 100));
        Assert.Equal(0, slime.currHealthPoint);
        Assert.Equal(UnitMotion.Die, slime.currState);
        Assert.Single(UIBattle.instance.GetMonsters());
        // Death takes time: the monster leaves the list after 1.5, and the object goes after one
        // more second.
        World.Do("wait 1.5");
        Assert.Empty(UIBattle.instance.GetMonsters());
        World.Do("wait 1");
        // Unity's overloaded equality makes a destroyed object equal null, though the field still
        // holds a reference.
        Assert.True(slime == null);
        Assert.True(UIWin.instance.isOpened);
        World.NoErrors();
    }

    [Fact]
    public void SidestepMissesShieldBlocksOnceCounterHitsBackAndProtectiveAbsorbsUntilSpent()
    {
        Battle();
        player.AddBuff(new Buff(player, BuffType.Sidestep));
        player.SetDamage(new Damage(DamageType.Normal, slime, 100));
        // Both hits miss, and the dodge stays until FinishTurn.
        player.SetDamage(new Damage(DamageType.Normal, slime, 100));
        Assert.Equal(50, player.currHealthPoint);
        player.FinishTurn();
        player.SetDamage(new Damage(DamageType.Normal, slime, 100));
        Assert.Equal(46, player.currHealthPoint);

        player.AddBuff(new Buff(player, BuffType.Shield));
        player.SetDamage(new Damage(DamageType.Normal, slime, 100));
        Assert.Equal(46, player.currHealthPoint);
        player.SetDamage(new Damage(DamageType.Normal, slime, 100));
        Assert.Equal(42, player.currHealthPoint);

        player.AddBuff(new Buff(player, BuffType.CounterShield));
        player.SetDamage(new Damage(DamageType.Normal, slime, 100));
        // The slime loses 4 only after this wait.
        World.Do("wait 1");
        Assert.Equal(42, player.currHealthPoint);
        Assert.Equal(16, slime.currHealthPoint);

        player.AddBuff(new Buff(player, BuffType.Protective, 6));
        // The 6 takes all 4 of this hit, then 2 of the next, so 2 gets through; after that the
        // full 4 does.
        player.SetDamage(new Damage(DamageType.Normal, slime, 100));
        Assert.Equal(42, player.currHealthPoint);
        player.SetDamage(new Damage(DamageType.Normal, slime, 100));
        Assert.Equal(40, player.currHealthPoint);
        player.SetDamage(new Damage(DamageType.Normal, slime, 100));
        Assert.Equal(36, player.currHealthPoint);
        World.NoErrors();
    }

    [Fact]
    public void ABuffsLastingEffectEndsWithTheBattle()
    {
        Battle();
        CardAction.Create(UICard.Create(player, "Protective", OpenMode.Use), "Protective").Play(player);
        World.Do("wait 0.5");
        Assert.Single(player.unitView.GetComponentsInChildren<UIEffect>());
        StageManager.instance.FinishBattle();
        World.Do("wait 0.05");
        Assert.Empty(player.unitView.GetComponentsInChildren<UIEffect>());
    }

    [Fact]
    public void AWeakAttackHitsNowAndThenEachTurnForItsTurns()
    {
        Battle();
        slime.SetDamage(new Damage(DamageType.Continuous, player, 20, 2));
        Assert.Equal(18, slime.currHealthPoint);
        // Ending the turn in the same turn gives no tick; of the three later turns, two ticks of 2
        // give 14.
        slime.FinishTurn();
        Assert.Equal(18, slime.currHealthPoint);
        for (int i = 0; i < 3; i++)
        {
            UIBattle.instance.turn++;
            slime.FinishTurn();
        }
        Assert.Equal(14, slime.currHealthPoint);
        World.NoErrors();
    }

    [Fact]
    public void HealRestoresAShareOfTheMaximumNeverPastIt()
    {
        Battle();
        player.currHealthPoint = 20;
        player.SetHeal(30);
        Assert.Equal(35, player.currHealthPoint);
        Assert.Equal(15, Stat("HealValue"));
        // Only 15 more fits under the maximum of 50, and the statistic counts just that: 15 + 15 =
        // 30.
        player.SetHeal(100);
        Assert.Equal(50, player.currHealthPoint);
        Assert.Equal(30, Stat("HealValue"));
    }
}
