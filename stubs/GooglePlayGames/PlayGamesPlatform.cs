// Stand-in for Google Play Games (namespace GooglePlayGames): the platform and its local user. There is no
// sign-in service: Authenticate answers "not signed in" on a later frame, and the user is never signed in.
using System;
using GooglePlayGames.BasicApi;
using SdkStandIns;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        /// <summary>Makes Play Games the social platform: UnityEngine.Social answers through it.</summary>
        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Social.Active = Instance;
            return Instance;
        }

        public void SignOut()
        {
        }

        public void ShowAchievementsUI()
        {
        }

        /// <summary>Not signed in: the report is refused on a later frame.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) SdkClock.NextFrame(() => callback(false));
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            SdkClock.NextFrame(() => callback(false));
        }
    }
}
