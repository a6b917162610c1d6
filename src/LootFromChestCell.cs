using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One kind of chest loot in the loot grid: its icon and count.
/// </summary>
public class LootFromChestCell : MonoBehaviour
{
    public Image imageIcon;
    public Text textCount;

    public void SetData(string lootKey, int count, Sprite icon)
    {
        imageIcon.sprite = icon;
        textCount.text = "" + count;
    }
}
