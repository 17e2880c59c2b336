// Stand-in for Unity Ads' UnityEngine.Advertisements.ShowOptions: holds the callback that gets the show's result.
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }
}
