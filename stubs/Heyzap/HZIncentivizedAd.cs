// Stand-in for Heyzap's rewarded ad, written from the project's own calls (not the SDK's source).
namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        /// <summary>Test side (not Heyzap API): how many times Show was called.</summary>
        public static int showCount;

        static bool available;
        static bool showing;
        static AdDisplayListener listener;

        public static bool IsAvailable()
        {
            return available;
        }

        // Only an available ad is shown; showing it uses it up.
        public static void Show()
        {
            showCount++;
            if (available)
            {
                available = false;
                showing = true;
            }
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        /// <summary>Test side (not Heyzap API): makes an ad available or not.</summary>
        public static void SetAvailableForTest(bool value)
        {
            available = value;
        }

        /// <summary>Test side (not Heyzap API): ends the ad being shown, handing state (e.g.
        /// "incentivized_result_complete") to the listener. Does nothing when no ad is shown.</summary>
        public static void FinishForTest(string state)
        {
            if (!showing)
                return;
            showing = false;
            if (listener != null)
                listener(state, "default");
        }

        /// <summary>Test side (not Heyzap API).</summary>
        public static void ResetForTest()
        {
            showCount = 0;
            available = false;
            showing = false;
            listener = null;
        }
    }
}
