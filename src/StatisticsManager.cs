/*
 * Counts game statistics for the current play and for all plays, and turns the current play's
 * counts into a score. Each AddStatistics call updates both sets, saves the lifetime set through
 * DataManager and reports to SocialManager for achievements; the Get*Score methods weight named
 * counters of the current set.
 */
using UnityEngine;

public class StatisticsManager : MonoBehaviour
{
    public static StatisticsManager instance
    {
        get
        {
            return GAMEManager.instance.statMgr;
        }
    }

    // [row - column]    
    // # of monster type
    public int monsterCount;
    // kill monster ids; please match Values
    public string[] monsterIds;
    // monster kill values; please match Ids
    public int[] monsterValues;

    // Statistics Data Manager
    public Statistics currPlayStatistics = null;
    public Statistics totalPlayStatistics = null;

    /// <summary>
    /// Lifetime stats are always reloaded; the current play's stats are either started fresh under
    /// currPlayId or loaded for it.
    /// </summary>
    public void InitStatistics(bool initCurrData)
    {
        totalPlayStatistics = DataManager.instance.LoadStatistics();
        if (initCurrData == true)
            currPlayStatistics = new Statistics(GAMEManager.instance.currPlayId);
        else
            currPlayStatistics = DataManager.instance.LoadStatistics(GAMEManager.instance.currPlayId);
    }

    public void AddStatistics(string stat, string part = "", int value = 1)
    {
        currPlayStatistics.AddValue(stat, part, value);

        totalPlayStatistics.AddValue(stat, part, value);
        DataManager.instance.SaveStatistics(totalPlayStatistics);

        SocialManager.instance.CheckAchievement(stat, part);
    }

    public int GetDeathScore()
    {
        return currPlayStatistics.GetValue("Death") * -100;
    }

    public int GetCollisionScore()
    {
        return currPlayStatistics.GetValue("Collision") * -30;
    }

    public int GetCardScore()
    {
        return currPlayStatistics.GetValue("GetCard") * 10;
    }

    public int GetStageScore()
    {
        return currPlayStatistics.GetValue("ClearStage") * 100;
    }

    public int GetDamageScore()
    {
        return currPlayStatistics.GetValue("AttackValue");
    }

    public int GetMonsterScore()
    {
        int score = 0;
        // monsterValues needs at least as many entries as monsterIds; each kill count is
        // multiplied by the value at the same index.
        for (int i = 0; i < monsterIds.Length; i++)
        {
            score += monsterValues[i] * currPlayStatistics.GetValue("KillMonster", monsterIds[i]);
        }

        return score;
    }

    /// <summary>
    /// e.g. 1 death, 2 collisions, 5 cards, 1 stage and 300 attack value give -100 - 60 + 50 + 100
    /// + 300 = 290, plus monster points.
    /// </summary>
    public int GetTotalScore()
    {
        int score = GetDeathScore();
        score += GetCollisionScore();
        score += GetCardScore();
        score += GetStageScore();
        score += GetDamageScore();
        score += GetMonsterScore();

        return score;
    }
}
