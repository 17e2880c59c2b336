// Stand-in for Unity's UnityEngine.SocialPlatforms.ILocalUser: the device's signed-in player, as the called members need.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        bool underage { get; }

        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
    }
}
