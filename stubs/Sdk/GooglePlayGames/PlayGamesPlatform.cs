// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform: no Google account on this machine, so sign-in through Social.localUser fails and no user is ever signed in.
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private PlayGamesClientConfiguration configuration;

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance.configuration = configuration;
        }

        public static PlayGamesPlatform Activate()
        {
            Debug.Log("PlayGamesPlatform.Activate: no Google Play services on this machine");
            return Instance;
        }

        // No user is ever signed in, so there is no user data: each getter gives null.
        public string GetUserId()
        {
            return null;
        }

        public string GetServerAuthCode()
        {
            return null;
        }

        public string GetUserDisplayName()
        {
            return null;
        }

        public string GetUserEmail()
        {
            return null;
        }

        public string GetUserImageUrl()
        {
            return null;
        }
    }
}
