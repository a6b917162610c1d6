/*
 * Runs the in-game HUD. On Start it shows or hides the skill and perk buttons from the current
 * level info, leaves only the main panel visible and records the start time. Escape and the pause,
 * play, debug, menu and restart buttons open or close panels and call GameManager PauseGame or
 * ResumeGame. ShowGameOver and ShowWin log analytics events with the level, chest count and a
 * 30-second play-time bucket, then swap panels. The game-over panel appears two seconds later
 * through Invoke, and only if the win panel is not already showing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuInGame : MonoBehaviour 
{
    public GameObject buttonSkill1;
    public GameObject buttonSkill2;
    public GameObject buttonPerkUpgrade;

    [Space]
    public Animator waveProgressBarAnimator;
    public Text waveProgressBarText;
    public Image waveProgressBarImage;
    public Image waveProgressBarPoint;

    [Space]
    public GameObject mainPanel;
    public GameObject upgradePanel;
    public GameObject pausePanel;
    public GameOverUI gameOverPanel;
    public WinUI winPanel1;
    public GameObject debugParamsPanel;

    public Text textCountEnemies;

    [Space]
    [SerializeField] private AudioClip winSound;
    [SerializeField] private AudioClip loseSound;

    /// <summary>
    /// Set in Start and subtracted from Time.time to build the GameTime analytics bucket on win or
    /// failure.
    /// </summary>
    private float timeStart;

    private void Start() 
    {
        // Without a PlayerManager the three buttons keep whatever active state they had in the
        // scene.
        if(PlayerManager.instance != null) 
        {
            var info = PlayerManager.instance.GetCurrentLevelInfo();

            buttonSkill1.SetActive(info.isShowButtonSkill1);
            buttonSkill2.SetActive(info.isShowButtonSkill2);
            buttonPerkUpgrade.SetActive(info.isShowButtonPerk);
        }
        else Debug.LogError("PlayerManager instance has no attribute, MenuInGame", this);

        // Every panel except the main one starts hidden, so any panel left enabled in the editor
        // does not show at launch.
        mainPanel.SetActive(true);
        upgradePanel.SetActive(false);
        gameOverPanel.gameObject.SetActive(false);
        winPanel1.gameObject.SetActive(false);
        pausePanel.SetActive(false);
        debugParamsPanel.SetActive(false);
        timeStart = Time.time;
        Debug.Log("timeStart = " + timeStart);
    }

    private void Update() 
    {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            // The pause panel is checked first, so Escape resumes while paused; when the main
            // panel is hidden, as on the win or game-over screens, Escape does nothing.
            if(pausePanel.activeSelf)
                ClickPlay();
            else if(mainPanel.activeSelf)
                ClickPause();
        }
    }

    public void ClickPause() 
    {
        pausePanel.SetActive(true);
        if(GameManager.instance) {
            GameManager.instance.PauseGame();
        }
    }

    public void ClickMenu() 
    {
        Debug.Log("MenuInGame ClickMenu");

        LoadingScreenManager.LoadScene("MainScene", Color.black);

        // The interstitial is shown only when leaving from a screen other than the open pause
        // panel.
        if(!pausePanel.activeInHierarchy)
            Heyzap.HZInterstitialAd.Show();
            
        // Undoes a pause from the pause or game-over panel before leaving the scene.
        GameManager.instance.ResumeGame();
    }

    public void ClickRestart() 
    {
        Debug.Log("MenuInGame ClickRestart");

        if (!pausePanel.activeInHierarchy)
            Heyzap.HZInterstitialAd.Show();

        string eventName = "Restart";
        Dictionary<string,string> parameters = new Dictionary<string,string>();
        parameters.Add("Level", PlayerManager.instance.GetCurrentLevelInfo().nameScene);
        AnalyticsManager.LogEvent(eventName, parameters, false);

        // Reloads the current level's scene together with its matching in-game menu scene.
        string nameSceneRestart = PlayerManager.instance.GetCurrentLevelInfo().nameScene;
        LoadingScreenManager.LoadScenes(nameSceneRestart,
            NewMainMenu.GetNameMenuInGameScene(nameSceneRestart), Color.black);

        // Spawner statics are reset and the instance's timeSpent is zeroed before the reload so
        // wave progress does not carry over.
        SuperWaveSpawner.ResetValues();
        SuperWaveSpawner.instance.timeSpent = 0f;

        GameManager.instance.ResumeGame();
    }

    public void ClickPlay() 
    {
        pausePanel.SetActive(false);
        debugParamsPanel.SetActive(false);
        GameManager.instance.ResumeGame();
    }

    public void ClickDebugParams()
    {
        debugParamsPanel.SetActive(true);
        if (GameManager.instance) {
            GameManager.instance.PauseGame();
        }
    }

    public void SetTextCountEnemies(int value) 
    {
        // The Text reference is optional; prepending string.Empty turns the int into its decimal
        // text.
        if(textCountEnemies)
            textCountEnemies.text = string.Empty + value;
    }

    public void ShowGameOver() 
    {
        string eventName = "Failed";
        Dictionary<string,string> parameters = new Dictionary<string,string>();
        parameters.Add("Level", PlayerManager.instance.GetCurrentLevelInfo().nameScene);
        parameters.Add("CountChestDroped", string.Empty + SuperWaveSpawner.GetCountChestDroped());
        // Elapsed seconds are cast to int, divided by 30 and multiplied by 30, which floors to a
        // multiple of 30. For example, 75.4 s gives 75 / 30 = 2, then 60, so the bucket is
        // "60-90".
        parameters.Add("GameTime", ((int)(Time.time - timeStart) / 30*30).ToString() + "-" + ((int)(Time.time - timeStart) / 30*30 + 30).ToString());
        // The wave index is logged only on failure; the Win event has no Wave entry.
        parameters.Add("Wave", SuperWaveSpawner.currentWaveIndex.ToString());
        AnalyticsManager.LogEvent(eventName, parameters, false);

        mainPanel.SetActive(false);
        // Invoke finds the method by its name string, so renaming WaitBeforeGameOver breaks the
        // call silently.
        Invoke("WaitBeforeGameOver", 2f);
    }

    private void WaitBeforeGameOver() 
    {
        // If ShowWin ran during the two-second delay, the game-over panel and pause are skipped,
        // but the lose sound still plays.
        if(!winPanel1.gameObject.activeSelf) {
            gameOverPanel.gameObject.SetActive(true);
            GameManager.instance.PauseGame();
        }
        SoundManager.instance.PlaySound(loseSound, 1f);
    }

    public void ShowWin() 
    {
        string eventName = "Win";
        Dictionary<string,string> parameters = new Dictionary<string,string>();
        parameters.Add("Level", PlayerManager.instance.GetCurrentLevelInfo().nameScene);
        parameters.Add("CountChestDroped", string.Empty + SuperWaveSpawner.GetCountChestDroped());
        parameters.Add("GameTime", ((int)(Time.time - timeStart) / 30*30).ToString() + "-" + ((int)(Time.time - timeStart) / 30*30 + 30).ToString());
        AnalyticsManager.LogEvent(eventName, parameters, false);

        // Music is lowered to 0.2 so the win sound stands out.
        SoundManager.instance.ChangeMusicVolume(0.2f);
        SoundManager.instance.PlaySound(winSound, 1f);

        mainPanel.SetActive(false);
        winPanel1.gameObject.SetActive(true);
        // The chest buttons are refreshed after the panel is activated.
        winPanel1.RefreshChestsButtons();

        // The current level is recorded as completed.
        PlayerManager.instance.CompleteLevel(PlayerManager.instance.GetCurrentLevel());
        
        // The game keeps running behind the win panel, so the hero's joystick direction is zeroed
        // and the hero is flagged immortal.
        GameManager.instance.ResumeGame();
        GameManager.instance.hero.joystickDir = Vector3.zero;
        GameManager.instance.hero.heroParams.isImmortal = true;
    }
}
