// Plain stand-ins for the engine's service plug-ins: Play Games (GooglePlayGames) behind Social
// (UnityEngine.SocialPlatforms), Analytics, Spine's SkeletonUtility and the Google Play services bindings'
// types. Sign-in succeeds; reported scores and achievement progress are kept and printed by the Show...UI calls.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = GooglePlayGames.PlayGamesPlatform.Instance;
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>
        /// Sends nothing and always returns Ok; Unity's can return other results, such as when
        /// analytics is disabled or too many events are sent.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

        /// <summary>The stand-in's own: the best score reported to each leaderboard.</summary>
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        /// <summary>The stand-in's own: the progress reported to each achievement, in percent.</summary>
        public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get; private set; }
        /// <summary>
        /// Sign-in succeeds at once with no UI, where the real plugin may fail or be cancelled.
        /// </summary>
        public void Authenticate(Action<bool> callback) { authenticated = true; if (callback != null) callback(true); }
        public void Authenticate(Action<bool, string> callback) { authenticated = true; if (callback != null) callback(true, null); }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.TryGetValue(board, out long best) || score > best) scores[board] = score;
            if (callback != null) callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!achievements.TryGetValue(achievementID, out double p) || progress > p) achievements[achievementID] = progress;
            if (callback != null) callback(true);
        }

        /// <summary>
        /// Prints the kept progress to the console instead of opening the Play Games achievements
        /// screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Console.WriteLine("[achievements] " + (achievements.Count == 0 ? "none" : string.Join(", ", FormatAll(achievements, "0.#", "%"))));
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("[leaderboard] " + (scores.Count == 0 ? "none" : string.Join(", ", FormatAll(scores, "0", ""))));
        }

        static IEnumerable<string> FormatAll<T>(Dictionary<string, T> values, string format, string unit) where T : IFormattable
        {
            foreach (var kv in values) yield return kv.Key + " " + kv.Value.ToString(format, null) + unit;
        }

        internal void Clear() { scores.Clear(); achievements.Clear(); authenticated = false; }
    }
}

namespace Spine.Unity
{
    public class SkeletonUtility : UnityEngine.MonoBehaviour
    {
        readonly List<UnityEngine.MonoBehaviour> constraints = new List<UnityEngine.MonoBehaviour>();
        public void RegisterConstraint(UnityEngine.MonoBehaviour constraint) { constraints.Add(constraint); }
        public void UnregisterConstraint(UnityEngine.MonoBehaviour constraint) { constraints.Remove(constraint); }
    }

    public class SkeletonUtilityBone : UnityEngine.MonoBehaviour { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public abstract class PendingResult<R> { }
    public class GoogleApiClient { }
    public class Status { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}
