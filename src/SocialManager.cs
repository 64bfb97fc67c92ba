/*
 * Wraps Unity's Social API, backed by the Google Play Games platform, for sign-in, leaderboard
 * scores and achievements. Start activates the platform before the first sign-in. Every later
 * report or UI call first checks Social.localUser.authenticated and, when signed out, signs in
 * again before acting. CheckAchievement maps a statistic name and detail to achievement codes,
 * reading totals from StatisticsManager and card and stat data from UIPlayer. SetAchievement turns
 * each code and count into an achievement id and a percentage. When a sign-in fails, the requested
 * action is skipped and no callback runs.
 */
using GooglePlayGames;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialManager : MonoBehaviour
{
    /// <summary>
    /// Leaderboard that ReportMyScore posts to; it is empty until InitSocialService sets it.
    /// </summary>
    public static string leaderBoardId = string.Empty;

    public static SocialManager instance
    {
        get { return GAMEManager.instance.socialMgr; }
    }

    private void Start()
    {
        // Activation has to come before Login, because Social.localUser only goes through Play
        // Games after PlayGamesPlatform.Activate.
        InitSocialService();
        Login();
    }

    public void InitSocialService()
    {
        PlayGamesPlatform.Activate();

        leaderBoardId = "LEADERBOARD_ID";
    }

    public void Login()
    {
        // The result is ignored; later calls check the authenticated flag themselves and sign in
        // again if needed.
        Social.localUser.Authenticate((bool success, string errorMessage) =>
        {
        });
    }

    /// <summary>
    /// Posts GAMEManager's total score to leaderBoardId. sucCallback or failCallback runs according
    /// to the report's result; if the sign-in attempt fails, neither runs.
    /// </summary>
    public void ReportMyScore(Commons.SimpleDelegate sucCallback = null, Commons.SimpleDelegate failCallback = null)
    {
        if (Social.localUser.authenticated == false)
        {
            Social.localUser.Authenticate(authenticated =>
            {
                if (authenticated)
                {
                    Social.ReportScore(GAMEManager.instance.totalScore, leaderBoardId, success =>
                    {
                        if (success)
                        {
                            if (sucCallback != null)
                            {
                                sucCallback();
                            }
                        }
                        else
                        {
                            if (failCallback != null)
                            {
                                failCallback();
                            }
                        }
                    });
                }
            });
        }
        else
        {
            Social.ReportScore(GAMEManager.instance.totalScore, leaderBoardId, success =>
            {
                if (success)
                {
                    if (sucCallback != null)
                    {
                        sucCallback();
                    }
                }
                else
                {
                    if (failCallback != null)
                    {
                        failCallback();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Opens the platform's leaderboard view, signing in first if needed; nothing is shown if
    /// sign-in fails.
    /// </summary>
    public void ShowLeaderBoard()
    {
        if (Social.localUser.authenticated == false)
        {
            Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    Social.ShowLeaderboardUI();
                }
            });
        }
        else
        {
            Social.ShowLeaderboardUI();
        }
    }

    /// <summary>
    /// Reports achvCount out of maxCount as a percentage. Casting to double before dividing keeps
    /// fractions: 3 of 10 gives 30.0, where integer division would give 0. The defaults of 1 and 1
    /// report 100, and a maxCount of 0 gives infinity or NaN rather than an exception.
    /// </summary>
    public void SetAchievement(int achvCode, int achvCount = 1, int maxCount = 1)
    {
        double progress = (double)achvCount / maxCount * 100.0;

        // The id and progress are computed before any sign-in, so the callback below captures
        // both.
        string achievementId = GetAchievementId(achvCode);

        if (Social.localUser.authenticated == false)
        {
            Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    Social.ReportProgress(achievementId, progress, null);
                }
            });
        }
        else
        {
            Social.ReportProgress(achievementId, progress, null);
        }
    }

    /// <summary>
    /// Maps codes 1 to 30 to their achievement ids; any other code returns string.Empty, which
    /// SetAchievement still reports.
    /// </summary>
    private string GetAchievementId(int code)
    {
        switch (code)
        {
            case 1:
                return "ACHIEVEMENT_ID_01";
            case 2:
                return "ACHIEVEMENT_ID_02";
            case 3:
                return "ACHIEVEMENT_ID_03";
            case 4:
                return "ACHIEVEMENT_ID_04";
            case 5:
                return "ACHIEVEMENT_ID_05";
            case 6:
                return "ACHIEVEMENT_ID_06";
            case 7:
                return "ACHIEVEMENT_ID_07";
            case 8:
                return "ACHIEVEMENT_ID_08";
            case 9:
                return "ACHIEVEMENT_ID_09";
            case 10:
                return "ACHIEVEMENT_ID_10";
            case 11:
                return "ACHIEVEMENT_ID_11";
            case 12:
                return "ACHIEVEMENT_ID_12";
            case 13:
                return "ACHIEVEMENT_ID_13";
            case 14:
                return "ACHIEVEMENT_ID_14";
            case 15:
                return "ACHIEVEMENT_ID_15";
            case 16:
                return "ACHIEVEMENT_ID_16";
            case 17:
                return "ACHIEVEMENT_ID_17";
            case 18:
                return "ACHIEVEMENT_ID_18";
            case 19:
                return "ACHIEVEMENT_ID_19";
            case 20:
                return "ACHIEVEMENT_ID_20";
            case 21:
                return "ACHIEVEMENT_ID_21";
            case 22:
                return "ACHIEVEMENT_ID_22";
            case 23:
                return "ACHIEVEMENT_ID_23";
            case 24:
                return "ACHIEVEMENT_ID_24";
            case 25:
                return "ACHIEVEMENT_ID_25";
            case 26:
                return "ACHIEVEMENT_ID_26";
            case 27:
                return "ACHIEVEMENT_ID_27";
            case 28:
                return "ACHIEVEMENT_ID_28";
            case 29:
                return "ACHIEVEMENT_ID_29";
            case 30:
                return "ACHIEVEMENT_ID_30";
            default:
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// Opens the achievements view, signing in first if needed; nothing is shown if sign-in fails.
    /// </summary>
    public void ShowAchievements()
    {
        if (Social.localUser.authenticated == false)
        {
            Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    Social.ShowAchievementsUI();
                }
            });
        }
        else
        {
            Social.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// statCode names a statistic and part gives its detail, such as a stage index, a monster name
    /// or a rank. Most cases unlock an achievement on the first occurrence by testing whether the
    /// running total is exactly 1, so later occurrences do not report it again.
    /// </summary>
    public void CheckAchievement(string statCode, string part)
    {
        // total holds lifetime counts and current holds this play's counts; only the Ending case
        // reads current.
        Statistics total = StatisticsManager.instance.totalPlayStatistics;
        Statistics current = StatisticsManager.instance.currPlayStatistics;

        switch (statCode)
        {
            case "ClearStage":
                int i = 0;
                // part must parse as an integer. Stages 0 to 4 unlock codes 1 to 5 on their first
                // clear; any other stage or an unparsable part reports nothing.
                if (System.Int32.TryParse(part, out i))
                {
                    if (i == 0 && total.GetValue("ClearStage", "0") == 1)
                    {
                        SetAchievement(1);
                    }
                    else if (i == 1 && total.GetValue("ClearStage", "1") == 1)
                    {
                        SetAchievement(2);
                    }
                    else if (i == 2 && total.GetValue("ClearStage", "2") == 1)
                    {
                        SetAchievement(3);
                    }
                    else if (i == 3 && total.GetValue("ClearStage", "3") == 1)
                    {
                        SetAchievement(4);
                    }
                    else if (i == 4 && total.GetValue("ClearStage", "4") == 1)
                    {
                        SetAchievement(5);
                    }
                }
                break;
            case "WinBattle":
                int w = total.GetValue("WinBattle");
                if (w == 1)
                {
                    SetAchievement(6);
                }
                // Progress reports stop once the count passes the maximum: the 100th win reports
                // 100, and later wins send nothing for this code.
                if (w <= 100)
                {
                    SetAchievement(25, w, 100);
                }
                break;
            case "GetCard":
                if (total.GetValue("GetCard") == 1)
                {
                    SetAchievement(7);
                }

                // Looks for five copies of one card that is not among startingCardIds. A card at
                // index k needs at least four later entries, hence the bound Count - 4: with 7
                // cards, k runs from 0 to 2. The count starts at 1 for hList[k] itself.
                List<UICard> hList = UIPlayer.instance.haveCardList;
                for (int k = 0; k < hList.Count - 4; ++k)
                {
                    bool isInit = false;
                    for (int l = 0; l < UIPlayer.instance.startingCardIds.Length; ++l)
                    {
                        if (UIPlayer.instance.startingCardIds[l] == hList[k].name)
                        {
                            isInit = true;
                        }
                    }

                    if (!isInit)
                    {
                        bool found = false;
                        int count = 1;
                        for (int l = k + 1; l < hList.Count; ++l)
                        {
                            if (hList[k].name == hList[l].name)
                            {
                                count++;

                                if (count == 5)
                                {
                                    SetAchievement(12);
                                    found = true;
                                    break;
                                }
                            }
                        }
                        // One card reaching five copies is enough, so the outer search stops too.
                        if (found) break;
                    }
                }

                // Counts distinct card names outside the starting set and reports them as progress
                // toward 5; 3 kinds gives 60.
                List<string> cardkinds = new List<string>();
                for (int k = 0; k < hList.Count; ++k)
                {
                    bool isInit = false;
                    for (int l = 0; l < UIPlayer.instance.startingCardIds.Length; ++l)
                    {
                        if (UIPlayer.instance.startingCardIds[l] == hList[k].name)
                        {
                            isInit = true;
                        }
                    }

                    if (!isInit && !cardkinds.Contains(hList[k].name))
                    {
                        cardkinds.Add(hList[k].name);
                    }
                }
                if (cardkinds.Count <= 5)
                {
                    SetAchievement(19, cardkinds.Count, 5);
                }

                break;
            case "Upgrade":
                // Compares the player's current maximums with fixed thresholds, so every upgrade
                // past a threshold reports again.
                if (part == "HP" && UIPlayer.instance.maxHealthPoint >= 70)
                {
                    SetAchievement(8);
                }
                else if (part == "ATK" && UIPlayer.instance.maxAttackDamage >= 16)
                {
                    SetAchievement(9);
                }
                break;
            case "UseOasis":
                if (total.GetValue("UseOasis") == 1)
                {
                    SetAchievement(10);
                }
                break;
            case "UseCardSanctum":
                if (total.GetValue("UseCardSanctum") == 1)
                {
                    SetAchievement(11);
                }
                break;
            case "Death":
                int d = total.GetValue("Death");
                if (d == 1)
                {
                    SetAchievement(13);
                }
                if (d <= 10)
                {
                    SetAchievement(14, d, 10);
                }
                break;
            case "Ending":
                int e = total.GetValue("Ending");
                // Unlocks when the play that reached the ending collected no rare card.
                if (current.GetValue("GetRareCard") == 0)
                {
                    SetAchievement(15);
                }
                if (e == 1)
                {
                    SetAchievement(21);
                }
                // One ending total feeds two progress achievements: 3 endings reports 60 toward 5
                // and 30 toward 10.
                if (e <= 5)
                {
                    SetAchievement(22, e, 5);
                }
                if (e <= 10)
                {
                    SetAchievement(23, e, 10);
                }
                break;
            case "KillMonster":
                // Only slime kills are tracked. Each kill updates three tiers, which stop
                // reporting one by one as the count passes 10, 30 and 50.
                if (part == "Slime")
                {
                    int s = total.GetValue("KillMonster", "Slime");
                    if (s <= 10)
                    {
                        SetAchievement(16, s, 10);
                    }
                    if (s <= 30)
                    {
                        SetAchievement(17, s, 30);
                    }
                    if (s <= 50)
                    {
                        SetAchievement(18, s, 50);
                    }
                }
                break;
            case "GetRareCard":
                if (total.GetValue("GetRareCard") == 1)
                {
                    SetAchievement(20);
                }
                break;
            case "Collision":
                if (total.GetValue("Collision") <= 50)
                {
                    SetAchievement(24, total.GetValue("Collision"), 50);
                }
                break;
            case "Ranking":
                int r = 0;
                // A rank from 1 to 10 unlocks code 26, and ranks 4 down to 1 each unlock one more
                // code, so rank 1 reports both 26 and 30. A rank of 0, a negative rank or an
                // unparsable part reports nothing.
                if (System.Int32.TryParse(part, out r))
                {
                    if (r > 0 && r <= 10)
                    {
                        SetAchievement(26);
                    }
                    if (r == 4)
                    {
                        SetAchievement(27);
                    }
                    if (r == 3)
                    {
                        SetAchievement(28);
                    }
                    if (r == 2)
                    {
                        SetAchievement(29);
                    }
                    if (r == 1)
                    {
                        SetAchievement(30);
                    }
                }
                break;
            // Unknown statistic names are ignored.
            default:
                break;
        }
    }
}
