// Stand-in for Heyzap's interstitial ad, written from the project's own calls (not the SDK's source).
namespace Heyzap
{
    public static class HZInterstitialAd
    {
        /// <summary>Test side (not Heyzap API): how many times Show was called.</summary>
        public static int showCount;

        public static void Show()
        {
            showCount++;
        }
    }
}
