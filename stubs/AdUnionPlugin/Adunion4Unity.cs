// Stand-in for the ads SDK (AdUnionPlugin): no ad is shown; each request is recorded.
using System.Collections.Generic;

namespace AdUnionPlugin
{
    public partial class Adunion4Unity
    {
        static Adunion4Unity mInstance;
        public static Adunion4Unity Instance => mInstance ??= new Adunion4Unity();

        /// <summary>Every request in order, as "Method" or "Method id", e.g. "ShowVideoAd 17".</summary>
        public readonly List<string> Requests = new List<string>();

        public void ShowVideoAd(string id) => Requests.Add("ShowVideoAd " + id);
        public void ShowFullScreenAd(string id) => Requests.Add("ShowFullScreenAd " + id);
        public void ShowBanner(string id) => Requests.Add("ShowBanner " + id);
        public void CloseBanner() => Requests.Add("CloseBanner");
        public void MoreGame() => Requests.Add("MoreGame");
    }
}
