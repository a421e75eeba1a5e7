// Stand-in for the mobile games-services SDK's platform (GooglePlayGames.PlayGamesPlatform): nobody is signed in, reports fail through their callbacks.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        /// <summary>Makes this platform the one Social uses.</summary>
        public static void Activate()
        {
            if (instance == null) instance = new PlayGamesPlatform();
            Social.Active = instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // As the SDK does for a report made before sign-in: a warning, and the report fails.
            Debug.LogWarning("ReportProgress can only be called after authentication (" + achievementID + " " + progress + ")");
            if (callback != null) callback(false);
        }

        public void ShowAchievementsUI() { }

        /// <summary>Nobody is signed in, so there is nobody to sign out.</summary>
        public void SignOut() { }
    }
}
