using UnityEngine;

/// <summary>
/// Paces interstitial ads: the time before which none is shown is kept in PlayerPrefs, in
/// FreeChestWithTimer.GetCurrentTime seconds.
/// </summary>
public static class AdsManager
{
    const string keyRestore = "InterstitialAdsRestore";

    /// <summary>
    /// Seconds left before an interstitial may be shown again; negative once that time has passed.
    /// </summary>
    public static float InterstitialAdsTimeRestored()
    {
        return PlayerPrefs.GetInt(keyRestore, 0) - FreeChestWithTimer.GetCurrentTime();
    }

    public static void SetInterstitialAdsRestore(int seconds)
    {
        PlayerPrefs.SetInt(keyRestore, FreeChestWithTimer.GetCurrentTime() + seconds);
    }
}
