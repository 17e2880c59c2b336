// Stand-in for Unity's UnityEngine.SocialPlatforms.Impl.LocalUser: no game-services account on this machine, so Authenticate always fails (callback gets false and the reason) and the user stays anonymous.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public const string NoAccount = "Authentication failed: no game-services account on this machine";

        // Nobody is ever signed in, so there is no id or name.
        public string id { get { return null; } }
        public string userName { get { return null; } }
        public bool underage { get { return false; } }

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Social.localUser.Authenticate: " + NoAccount);
            if (callback != null)
                callback(false);
        }

        public void Authenticate(Action<bool, string> callback)
        {
            Debug.Log("Social.localUser.Authenticate: " + NoAccount);
            if (callback != null)
                callback(false, NoAccount);
        }
    }
}
