using UnityEngine;

/// <summary>
/// The panel where the level and the tank are chosen before a battle.
/// </summary>
public class PreGameMenu : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
