/*
 * Menu shell that switches between the Garage, Inventory, MainMenu and Shop scenes. It loads each
 * one additively on top of the shell scene. LoadScene records the previous and requested scene
 * names, then runs a coroutine that fades the overlay out, unloads the previous scene, loads the
 * new one, makes it active and fades back in. A static flag blocks new requests until that
 * sequence ends. The bottom buttons are recoloured to highlight the chosen section, and Escape
 * closes settings or returns to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BaseMainMenu : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances. It becomes false in the same frame LoadScene starts the coroutine,
    /// because StartCoroutine runs LoadAsync up to its first yield immediately. It stays false
    /// until the fade-in finishes, so any overlapping request is refused.
    /// </summary>
    public static bool isDoneLoading = true;
    [Header("Timing Settings")]

    public float waitOnLoadEnd = 0.25f;
    public float fadeDuration = 0.25f;

    [Header("Loading Settings")]

    public ThreadPriority loadThreadPriority;
    public GameObject topPanel;
    public GameObject bottomPanel;
    public GameObject settingsPanel;

    public Button mapImage;
    public Button garageImage;
    public Button shopImage;
    public Button inventoryImage;

    public Image fadeOverlay;
    
    /// <summary>
    /// Unselected buttons get a fully transparent normal colour. The selected button gets 0.3
    /// alpha, set in highlightCB.
    /// </summary>
    ColorBlock normCB;
    ColorBlock highlightCB = new ColorBlock();

    AsyncOperation operation;
    float lastProgress;

    public static BaseMainMenu instance;

    /// <summary>
    /// newLoadingSceneString is the last requested scene and oldLoadingSceneString is the one
    /// before it. Both start empty, so the first load unloads nothing and ClickBack has no history.
    /// </summary>
    string oldLoadingSceneString = string.Empty;
    string newLoadingSceneString = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        normCB.normalColor = new Color(1, 1, 1, 0);
        normCB.highlightedColor = new Color(1, 1, 1, 0);
        normCB.pressedColor = new Color(1, 1, 1, 0.15f);
        normCB.colorMultiplier = 1;
        normCB.fadeDuration = 0.1f;

        highlightCB.normalColor = new Color(1, 1, 1, 0.3f);
        highlightCB.highlightedColor = new Color(1, 1, 1, 0.3f);
        highlightCB.pressedColor = new Color(1, 1, 1, 0.5f);
        highlightCB.colorMultiplier = 1;
        highlightCB.fadeDuration = 0.2f;

        Rect canvasRect = this.GetComponent<RectTransform>().rect;
        // Scales the overlay by the larger width or height ratio so it covers the whole canvas.
        // For example, a 1920x1080 canvas with a 1000x1000 overlay gives max(1.92, 1.08), so the
        // scale is 1.92.
        float scale = Mathf.Max(canvasRect.width / fadeOverlay.rectTransform.rect.width, canvasRect.height / fadeOverlay.rectTransform.rect.height);
        fadeOverlay.rectTransform.localScale = Vector3.one * scale;

        instance = this;

        settingsPanel.SetActive(false);

        // On the first run the active scene is the shell, so this loads MainMenu additively.
        OpenMainMenu();
    }

    IEnumerator LoadAsync(string loadScene)
    {
        isDoneLoading = false;
        // Waits one frame before the fade-out begins.
        yield return null;

        FadeOut();

        yield return new WaitForSeconds(fadeDuration);
        // Unloads only after the fade-out has finished, so the swap happens behind the opaque
        // overlay.
        RemoveUnusedScenes();

        StartOperation(loadScene);

        while (!operation.isDone)
        {
            yield return null;

            if (!Mathf.Approximately(operation.progress, lastProgress))
            {
                lastProgress = operation.progress;
            }
        }

        // Making the new scene active lets the Open methods compare against it on the next
        // request.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(newLoadingSceneString));

        yield return new WaitForSeconds(waitOnLoadEnd);

        FadeIn();

        yield return new WaitForSeconds(fadeDuration);
        isDoneLoading = true;
    }

    private void StartOperation(string loadScene)
    {
        // Replaces the High priority set in LoadScene with the value configured in the inspector.
        Application.backgroundLoadingPriority = loadThreadPriority;
        operation = SceneManager.LoadSceneAsync(loadScene, LoadSceneMode.Additive);
    }

    void FadeIn()
    {
        // Passing true for ignoreTimeScale keeps the fade running even when Time.timeScale is
        // zero.
        fadeOverlay.CrossFadeAlpha(0, fadeDuration, true);
    }

    void FadeOut()
    {
        fadeOverlay.CrossFadeAlpha(1, fadeDuration, true);
    }

    void RemoveUnusedScenes()
    {
        // An empty name means nothing has been loaded before, so there is nothing to unload.
        if (oldLoadingSceneString.Length <= 0)
            return;

        List<string> loadedLevels = new List<string>();

        // Collects the names first and then unloads each loaded scene whose name matches the
        // previous scene.
        for (int scene = 0; scene < SceneManager.sceneCount; scene++)
        {
            if (SceneManager.GetSceneAt(scene).name.CompareTo(oldLoadingSceneString) == 0)
            {
                loadedLevels.Add(SceneManager.GetSceneAt(scene).name);
            }
        }

        for (int scene = 0; scene < loadedLevels.Count; scene++)
        {
            SceneManager.UnloadSceneAsync(loadedLevels[scene]);
        }
    }

    /// <summary>
    /// Returns false while a load is running. The Open methods recolour the buttons only when this
    /// returns true.
    /// </summary>
    public bool LoadScene(string name)
    {
        if (isDoneLoading == false)
            return false;

        Application.backgroundLoadingPriority = ThreadPriority.High;

        oldLoadingSceneString = newLoadingSceneString;
        newLoadingSceneString = name;

        StartCoroutine(LoadAsync(newLoadingSceneString));

        return true;
    }

    /// <summary>
    /// Requesting the scene that is already active does nothing. The button indices are 1 for
    /// map/MainMenu, 2 for Garage, 3 for Shop and 4 for Inventory.
    /// </summary>
    public void OpenGarage()
    {
        if (SceneManager.GetActiveScene().name != "Garage")
        {
            if (LoadScene("Garage"))
            {
                RefreshBottomButtonsColors(2);
            }
        }
    }

    public void OpenInventory()
    {
        if (SceneManager.GetActiveScene().name != "Inventory")
        {
            if (LoadScene("Inventory"))
            {
                RefreshBottomButtonsColors(4);
            }
        }
    }

    public void OpenMainMenu()
    {
        if (SceneManager.GetActiveScene().name != "MainMenu")
        {
            if (LoadScene("MainMenu"))
            {
                RefreshBottomButtonsColors(1);
            }
        }
    }

    public void OpenShop()
    {
        if (SceneManager.GetActiveScene().name != "Shop")
        {
            if (LoadScene("Shop"))
            {
                // After LoadScene, oldLoadingSceneString holds the scene being left, which is
                // logged as FromScene.
                AnalyticsManager.LogEvent("OpenShop", new Dictionary<string, string> { { "FromScene", oldLoadingSceneString } }, false);
                RefreshBottomButtonsColors(3);
            }
        }
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (settingsPanel.activeSelf)
            {
                ClickBackSettings();
            }
            else
            {
                // Escape is ignored while the shop's chest loot display is active.
                if (FindObjectOfType<Shop>() != null && FindObjectOfType<Shop>().chestLoot.isActiveAndEnabled == true)
                {
                    return;
                }

                OpenMainMenu();
            }
        }
    }

    public void ShowPanels()
    {
        topPanel.SetActive(true);
        bottomPanel.SetActive(true);
    }

    public void HidePanels()
    {
        topPanel.SetActive(false);
        bottomPanel.SetActive(false);
    }

    public void ClickSettings()
    {
        settingsPanel.SetActive(!settingsPanel.activeSelf);
    }

    public void ClickBackSettings()
    {
        settingsPanel.SetActive(false);
    }

    /// <summary>
    /// Reopens the previous scene. LoadScene then swaps the two names, so repeated Back presses
    /// toggle between two scenes. For example, going from Garage to Shop leaves old set to Garage;
    /// Back loads Garage and old becomes Shop.
    /// </summary>
    public void ClickBack()
    {
        // Having no history does nothing.
        if (oldLoadingSceneString == "Garage")
        {
            OpenGarage();
        }
        else if (oldLoadingSceneString == "MainMenu")
        {
            OpenMainMenu();
        }
        else if (oldLoadingSceneString == "Shop")
        {
            OpenShop();
        }
        else if (oldLoadingSceneString == "Inventory")
        {
            OpenInventory();
        }
    }

    /// <summary>
    /// Resets every button to normal first. Any number outside 1 to 4 leaves none highlighted.
    /// </summary>
    public void RefreshBottomButtonsColors(int numberButton)
    {
        mapImage.colors = normCB;
        garageImage.colors = normCB;
        shopImage.colors = normCB;
        inventoryImage.colors = normCB;

        switch (numberButton)
        {
            case 1:
                mapImage.colors = highlightCB;
                break;
            case 2:
                garageImage.colors = highlightCB;
                break;
            case 3:
                shopImage.colors = highlightCB;
                break;
            case 4:
                inventoryImage.colors = highlightCB;
                break;
        }
    }
}
