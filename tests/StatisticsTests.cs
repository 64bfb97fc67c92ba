/*
 * Builds a minimal scene holding a GAMEManager with a StatisticsManager child that knows two
 * monsters. It then checks how a fresh Statistics adds values. Values given with a part also count
 * toward the key's total, counts stay per part, and the Ranking key keeps the lowest value added.
 */
using UnityEngine;
using Xunit;

public class StatisticsTests
{
    static Statistics NewStatistics()
    {
        World.Reset();
        Host.Build(() =>
        {
            var gm = new GameObject("GameManager").AddComponent<GAMEManager>();
            var stat = new GameObject("Statistics").AddComponent<StatisticsManager>();
            stat.monsterIds = new[] { "Slime", "Golem" };
            stat.monsterValues = new[] { 10, 50 };
            stat.monsterCount = 2;
            stat.transform.SetParent(gm.transform);
        });
        return new Statistics("Current");
    }

    [Fact]
    public void AddValueKeepsPartsTotalsAndTheBestRank()
    {
        var s = NewStatistics();
        s.AddValue("GetCard", "Attack", 2);
        s.AddValue("GetCard", "Skill");
        s.AddValue("ClearStage", "6");
        s.AddValue("KillMonster", "Golem", 3);
        s.AddValue("Ranking", "", 5);
        s.AddValue("Ranking", "", 9);

        // The Attack and Skill parts add up under GetCard: 2 + 1 = 3.
        Assert.Equal(3, s.GetValue("GetCard"));
        Assert.Equal(2, s.GetValue("GetCard", "Attack"));
        Assert.Equal(1, s.GetValue("ClearStage", "6"));
        Assert.Equal(1, s.GetValue("ClearStage"));
        Assert.Equal(3, s.GetValue("KillMonster", "Golem"));
        Assert.Equal(0, s.GetValue("KillMonster", "Slime"));
        // After ranks 5 and 9, the better rank, 5, is kept. A key that was never added reads as 0.
        Assert.Equal(5, s.GetValue("Ranking"));
        Assert.Equal(0, s.GetValue("Unknown"));
    }
}
