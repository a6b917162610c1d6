/*
 * Lists the saved inventory as cells. Start hides the chest loot view and calls Refresh, which
 * clears the content and adds a cell for each nonempty chest entry and each booster type held.
 * ShowChestLoot opens the loot view for one chest type and level.
 */
using UnityEngine;

/// <summary>
/// The inventory tab: a cell per chest entry with chests left and per booster type held.
/// </summary>
public class Inventory : MonoBehaviour
{
    public ButtonInventoryCell prefabCell;
    public Transform content;
    public Sprite spriteChest;
    // One icon per BoosterType.
    public Sprite[] spriteBoosters;
    public ChestLoot chestLoot;

    void Start()
    {
        chestLoot.gameObject.SetActive(false);
        Refresh();
    }

    public void Refresh()
    {
        TankUpgradeMenu.RemoveAllChildren(content);
        InventoryData inventory = PlayerManager.instance.inventory;
        foreach (ChestData chest in inventory.chests)
        {
            if (chest.count > 0)
            {
                Instantiate(prefabCell, content).SetData(spriteChest, chest.count, ButtonInventoryCell.TYPE.Chest, chest.levelIndex);
            }
        }
        for (int i = 0; i < spriteBoosters.Length; i++)
        {
            // Boosters are stored as one list item per activation, so the count for icon index i
            // is the number of items equal to i: [0, 2, 0] gives 2 at index 0 and 1 at index 2.
            int count = inventory.boosters.FindAll(b => (int)b == i).Count;
            if (count > 0)
            {
                Instantiate(prefabCell, content).SetData(spriteBoosters[i], count, ButtonInventoryCell.TYPE.Booster);
            }
        }
    }

    public void ShowChestLoot(TypeChest typeChest, int levelIndex)
    {
        chestLoot.gameObject.SetActive(true);
        chestLoot.typeChest = typeChest;
        chestLoot.RefreshGenerateLoot(levelIndex);
    }
}
