// Stand-in for the ad network: the banner and interstitials are only logged.
using UnityEngine;

namespace Services
{
    public static class Ads
    {
        public static bool BannerShown { get; private set; }

        public static void ShowBanner()
        {
            if (!BannerShown)
                Debug.Log("[ads] banner shown");
            BannerShown = true;
        }

        public static void HideBanner()
        {
            if (BannerShown)
                Debug.Log("[ads] banner hidden");
            BannerShown = false;
        }

        public static void ShowInterstitial(string placement)
        {
            Debug.Log("[ads] interstitial shown: " + placement);
        }
    }
}
