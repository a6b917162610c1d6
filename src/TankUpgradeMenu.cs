using UnityEngine;

public class TankUpgradeMenu : MonoBehaviour
{
    /// <summary>
    /// Destroys every child of the parent (at the end of the frame).
    /// </summary>
    public static void RemoveAllChildren(Transform parent)
    {
        foreach (Transform child in parent)
        {
            Destroy(child.gameObject);
        }
    }
}
