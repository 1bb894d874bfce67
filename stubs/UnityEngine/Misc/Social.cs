// Stand-in for Unity's Social API (UnityEngine, UnityEngine.SocialPlatforms): sign-in never succeeds; reports answer false; the UI calls do nothing. Not Unity.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The user of a platform that cannot sign in: Authenticate answers false at once.</summary>
    public class SignedOutLocalUser : ILocalUser
    {
        public string userName => "";
        public string id => "";
        public bool isFriend => false;
        public bool authenticated => false;
        public bool underage => false;

        public void Authenticate(Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }

    /// <summary>A platform with no service behind it: never signs in, reports answer false, UIs do nothing.</summary>
    public class OfflineSocialPlatform : ISocialPlatform
    {
        readonly ILocalUser m_User = new SignedOutLocalUser();

        public ILocalUser localUser => m_User;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform : OfflineSocialPlatform
    {
        /// <summary>
        /// This does nothing in this stub; in Unity it turns on or off the banner that Game Center
        /// shows when an achievement is completed.
        /// </summary>
        public static void ShowDefaultAchievementCompletionBanner(bool value) { }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform s_Active;

        public static ISocialPlatform Active
        {
            // With nothing set, this stub makes an OfflineSocialPlatform that never signs in,
            // unlike Unity, which picks a platform to suit the build target.
            get { return s_Active ??= new OfflineSocialPlatform(); }
            set { s_Active = value; }
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Active.ReportProgress(achievementID, progress, callback);

        public static void ReportScore(long score, string board, Action<bool> callback) =>
            Active.ReportScore(score, board, callback);

        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
