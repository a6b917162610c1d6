using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene loading for the menus and levels. The fade color is for a loading screen, which is
/// not drawn here.
/// </summary>
public static class LoadingScreenManager
{
    public static void LoadScene(string sceneName, Color fadeColor)
    {
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Loads the level, then the in-game menu scene beside it. The level being played becomes
    /// PlayerManager's CurrentLevelIndex.
    /// </summary>
    public static void LoadScenes(string levelScene, string menuScene, Color fadeColor)
    {
        if (PlayerManager.instance)
        {
            PlayerManager.instance.CurrentLevelIndex = PlayerManager.instance.GetCurrentLevel() - 1;
        }
        SceneManager.LoadScene(levelScene);
        SceneManager.LoadScene(menuScene, LoadSceneMode.Additive);
    }
}
