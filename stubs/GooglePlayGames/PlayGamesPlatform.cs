// Stand-in for Google Play Games (namespace GooglePlayGames): the platform and its local user. There is no
// sign-in service: Authenticate answers "not signed in" on a later frame, and the user is never signed in.
using System;
using GooglePlayGames.BasicApi;
using SdkStandIns;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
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

        /// <summary>Makes Play Games the social platform (UnityEngine.Social answers through it once the
        /// engine stand-in lets a platform be set).</summary>
        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void SignOut()
        {
        }

        public void ShowAchievementsUI()
        {
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated
        {
            get { return false; }
        }

        public void Authenticate(Action<bool> callback)
        {
            SdkClock.NextFrame(() => callback(false));
        }
    }
}
