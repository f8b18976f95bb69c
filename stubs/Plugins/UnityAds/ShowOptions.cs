// Stand-in for Unity Ads' ShowOptions: the result callback and server-side id given to Advertisement.Show.
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }

        public string gamerSid { get; set; }
    }
}
