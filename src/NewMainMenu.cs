using UnityEngine;
#if FIREBASE_UNITY
using Firebase.Analytics;
#endif
using System.Collections.Generic;

public class NewMainMenu : MonoBehaviour
{
    public GameObject mainPanel;
    public PreGameMenu preGamePanel;
    public GameObject preGameBustersPanel;
    public GameObject debugWavesPanel;
    public PregameLevelsScroll pregameLevelsScroll;

    public ChestLoot chestLoot;

    public AudioClip[] mainMenuMusic;

    void Start()
    {
        if (mainPanel)
        {
            mainPanel.SetActive(true);
        }
        preGamePanel.Hide();

        if (preGameBustersPanel)
        {
            preGameBustersPanel.SetActive(false);
        }

        if (debugWavesPanel)
        {
            debugWavesPanel.SetActive(false);
        }

        if (chestLoot)
        {
            chestLoot.gameObject.SetActive(false);
        }

        // Play random main menu music on start
        SoundManager.instance.ChangeMusic(mainMenuMusic[Random.Range(0, mainMenuMusic.Length)]);
    }

    public void OpenGarage()
    {
        BaseMainMenu.instance.OpenGarage();
    }

    public void OpenShop()
    {
        BaseMainMenu.instance.OpenShop();
    }

    public void OpenInventory()
    {
        BaseMainMenu.instance.OpenInventory();
    }

    public void OpenPreGame()
    {
        preGamePanel.Show();
        if (debugWavesPanel)
        {
            debugWavesPanel.SetActive(false);
        }

        if (BaseMainMenu.instance)
        {
            BaseMainMenu.instance.HidePanels();
        }
    }

    public void OpenPreGameBusters()
    {
        preGamePanel.Hide();
        preGameBustersPanel.SetActive(true);
    }

    public void ClosePreGame()
    {
        preGamePanel.Hide();

        if (debugWavesPanel)
        {
            debugWavesPanel.SetActive(false);
        }

        if (BaseMainMenu.instance)
        {
            BaseMainMenu.instance.ShowPanels();
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (preGamePanel.gameObject.activeSelf)
            {
                ClosePreGame();
            }

            if (chestLoot && chestLoot.gameObject.activeSelf)
            {
                HideChestLoot();
            }
        }
    }

    public void BackToSelectLevelAndTank()
    {
        preGamePanel.Show();
        preGameBustersPanel.SetActive(false);
    }

    public void ClickShowBusters()
    {
        preGamePanel.Hide();
        preGameBustersPanel.SetActive(true);
    }

    public void ClickBattle() // call start game button
    {
        if (pregameLevelsScroll)
        {
            string currentLevelName = PlayerManager.instance.GetCurrentLevelInfo().nameScene;
            LoadingScreenManager.LoadScenes(currentLevelName, GetNameMenuInGameScene(currentLevelName), Color.black);
            SuperWaveSpawner.ResetValues();

            string firebaseEvent_GameStarted = "GameStarted";

            #region Firebase analytics "Game started"
            Dictionary<string, string> gameStartedParams = new Dictionary<string, string>() { { "Level", PlayerManager.instance.GetCurrentLevelInfo().nameScene }, { "Tank", PlayerManager.instance.garage.selectedPlayTankId } };
            AnalyticsManager.LogEvent(firebaseEvent_GameStarted, gameStartedParams, false);

            #endregion Firebase analytics "Game started"
        }
    }

    public void OpenDebugWaves()
    {
        if (preGamePanel)
        {
            preGamePanel.Hide();
        }

        if (debugWavesPanel)
        {
            debugWavesPanel.SetActive(true);
        }

        if (BaseMainMenu.instance)
        {
            BaseMainMenu.instance.HidePanels();
        }
    }

    public void CloseDebugWaves()
    {
        preGamePanel.Hide();

        if (debugWavesPanel)
        {
            debugWavesPanel.SetActive(false);
        }

        if (BaseMainMenu.instance)
        {
            BaseMainMenu.instance.ShowPanels();
        }
    }

    public void ShowChestLoot(TypeChest typeChest)
    {
        if (chestLoot)
        {
            chestLoot.gameObject.SetActive(true);
            chestLoot.typeChest = typeChest;
            chestLoot.RefreshGenerateLoot();
        }
    }

    public void HideChestLoot()
    {
        if (chestLoot)
        {
            chestLoot.gameObject.SetActive(false);
        }
    }

    public static string GetNameMenuInGameScene(string levelSceneName)
    {
        return "InGameMenu";
    }
}
