using System;
using UnityEngine;
using UnityEngine.UI;
#if FIREBASE_UNITY
using Firebase.Analytics;
#endif


public class WinUI : MonoBehaviour
{
    [SerializeField]
    private GameObject stats;
    [SerializeField]
    private GameObject statsButton;
    [SerializeField]
    private GameObject chestsContentObject;
    [SerializeField]
    private GameObject buttonChest1;
    [SerializeField]
    private GameObject buttonChest2;

    public ChestLoot chestLoot;
    public Text damageText;
    public Text timeText;
    public Text killedEnemiesText;

    void Start()
    {
        ShowStats();
    }

    public void RefreshChestsButtons()
    {
        buttonChest1.SetActive(SuperWaveSpawner.isGenerateFirstChest);
        buttonChest2.SetActive(SuperWaveSpawner.isGenerateSecondChest);
        PlayerManager.instance.AddChestToInventory(TypeChest.Drop, SuperWaveSpawner.GetCountChestDroped(), PlayerManager.instance.CurrentLevelIndex);
    }

    public void ShowChestsContent()
    {
        chestsContentObject.SetActive(true);

        chestLoot.RefreshGenerateLoot();
    }

    public void ShowStats()
    {
        if (chestsContentObject)
        {
            chestsContentObject.SetActive(false);
        }

        if (damageText)
        {
            damageText.text = GameManager.instance.damageGiven.ToString();
        }
        if (timeText)
        {
            timeText.text = TimeSpan.FromSeconds(Mathf.Ceil(SuperWaveSpawner.instance.timeSpent)).ToString();
        }
        if (killedEnemiesText)
        {
            killedEnemiesText.text = SuperWaveSpawner.killedEnemies.ToString();
        }
    }

    public void ClickNextLevel()
    {
        if (!chestLoot.rewarded)
        {
            if (AdsManager.InterstitialAdsTimeRestored() < 0)
            {
                Heyzap.HZInterstitialAd.Show();
                AdsManager.SetInterstitialAdsRestore(360);
            }
        }
        else
        {
            if (AdsManager.InterstitialAdsTimeRestored() < 0)
            {
                AdsManager.SetInterstitialAdsRestore(120);
            }
            else
            {
                AdsManager.SetInterstitialAdsRestore(((int)AdsManager.InterstitialAdsTimeRestored()) + 120);
            }
        }

        string currentLevelName = PlayerManager.instance.GetCurrentLevelInfo().nameScene;
        LoadingScreenManager.LoadScenes(currentLevelName, NewMainMenu.GetNameMenuInGameScene(currentLevelName), Color.black);
        SuperWaveSpawner.ResetValues();
    }

    public void ClickMenu()
    {
        LoadingScreenManager.LoadScene("MainScene", Color.black);
        if (!chestLoot.rewarded)
        {
            if (AdsManager.InterstitialAdsTimeRestored() < 0)
            {
                Heyzap.HZInterstitialAd.Show();
                AdsManager.SetInterstitialAdsRestore(360);
            }
        }
        else
        {
            if (AdsManager.InterstitialAdsTimeRestored() < 0)
            {
                AdsManager.SetInterstitialAdsRestore(120);
            }
            else
            {
                AdsManager.SetInterstitialAdsRestore(((int)AdsManager.InterstitialAdsTimeRestored()) + 120);
            }
        }
        GameManager.instance.ResumeGame();
    }
}
