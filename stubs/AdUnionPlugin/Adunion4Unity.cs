// Stand-in for the ads SDK (AdUnionPlugin): no ad is shown; each request is recorded and written to the engine log.
using System.Collections.Generic;
using UnityEngine;

namespace AdUnionPlugin
{
    public partial class Adunion4Unity
    {
        static Adunion4Unity mInstance;
        public static Adunion4Unity Instance => mInstance ??= new Adunion4Unity();

        /// <summary>Every request in order, as "Method" or "Method id", e.g. "ShowVideoAd 17".</summary>
        public readonly List<string> Requests = new List<string>();

        public void ShowVideoAd(string id) => Record("ShowVideoAd " + id);
        public void ShowFullScreenAd(string id) => Record("ShowFullScreenAd " + id);
        public void ShowBanner(string id) => Record("ShowBanner " + id);
        public void CloseBanner() => Record("CloseBanner");
        public void MoreGame() => Record("MoreGame");

        void Record(string request)
        {
            Requests.Add(request);
            Debug.Log("Ads: " + request);
        }
    }
}
