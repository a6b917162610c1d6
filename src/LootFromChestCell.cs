using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One kind of chest loot in the loot grid: its icon and count.
/// </summary>
public class LootFromChestCell : MonoBehaviour
{
    public Image imageIcon;
    public Text textCount;

    [HideInInspector]
    public string key;

    public void SetData(string lootKey, int count, Sprite icon)
    {
        key = lootKey;
        imageIcon.sprite = icon;
        textCount.text = "" + count;
    }
}
