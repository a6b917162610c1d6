/*
 * Runs a button that grants a booster in return for watching a rewarded video ad. When the ad
 * reports a completed view, it logs the reward, disables the button, hides the video icon,
 * recolors the label and activates the booster.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Heyzap;

public class ButtonRewardedBooster : MonoBehaviour
{
    [SerializeField]
    BoosterType boosterType;
    [SerializeField]
    GameObject imageVideo;
    [SerializeField]
    Text textMain;
    [SerializeField]
    Color colorMainText;

    private void CompleteGetBooster()
    {
        AnalyticsManager.LogEvent("Rewarded", new Dictionary<string, string> { { "Booster", boosterType.ToString() } }, false);
        // Disabling the button keeps the same booster from being claimed again.
        GetComponent<Button>().interactable = false;
        imageVideo.SetActive(false);
        textMain.color = colorMainText;
        PlayerManager.instance.ActivateBooster(boosterType);
    }
    public void GetBooster()
    {
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        }
        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag) {
            // Only the completion state grants the booster; any other ad state is ignored.
            if (adState.Equals("incentivized_result_complete"))
            {
               CompleteGetBooster();
            }
        };
        HZIncentivizedAd.SetDisplayListener(listener);
    }
}
