// Stand-in for the Google Play Games plugin's PlayGamesPlatform (GooglePlayGames): a platform that never signs in. Not the plugin.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : OfflineSocialPlatform
    {
        static PlayGamesPlatform s_Instance;

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance => s_Instance ??= new PlayGamesPlatform();

        /// <summary>Makes this the Social.Active platform (it still never signs in).</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }
    }
}
