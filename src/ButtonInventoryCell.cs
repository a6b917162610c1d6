/*
 * Displays one inventory slot and, for chest slots, opens a chest when clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonInventoryCell : MonoBehaviour {

	public enum TYPE
	{
		Card,
		Chest,
		Booster,
	}

	public Image imageIcon;
	public Text textCount;
	public Text textLevel;

	public TYPE type;

	void Start () {

	}
		
	public void SetData(Sprite s, int count, TYPE newType, int level = -1)
	{
		if (imageIcon)
		{
			imageIcon.sprite = s;
		}
		if (textCount)
		{
			textCount.text = "" + count;
		}
		type = newType;
		if (type == TYPE.Chest)
		{
			textLevel.gameObject.SetActive(true);
			if (level != -1) {
				textLevel.text = "Level "+(level+1);
			}
		}
	}

	public void Click()
	{
		if (type == TYPE.Chest)
		{
            Inventory inventory = FindObjectOfType<Inventory>();

            // The level index is recovered from the label text. "Level 3" keeps the digit "3",
            // which gives index 2, the inverse of the level+1 written by SetData. This needs
            // SetData to have written a level first.
            string levelIndex = "";
            for (int i = 0; i < textLevel.text.Length; i++)
            {
                if (char.IsDigit(textLevel.text[i]))
                {
                    levelIndex += textLevel.text[i];
                }
            }

            inventory.ShowChestLoot(TypeChest.Drop, int.Parse(levelIndex) - 1);
			PlayerManager.instance.AddChestToInventory(TypeChest.Drop, -1, int.Parse(levelIndex) - 1);

			if (int.Parse(textCount.text) - 1 > 0)
			{
                textCount.text = (int.Parse(textCount.text) - 1).ToString();
			}
			else
			{
				// Once the count reaches zero, the first chest entry with a count of zero or less
				// is removed. The loop breaks right after, because changing a List during foreach
				// throws on the next step.
				foreach (ChestData c in PlayerManager.instance.inventory.chests)
				{
					if (c.count <= 0)
					{
						PlayerManager.instance.inventory.chests.Remove(c);
						Destroy(gameObject);
						inventory.Refresh();
						break;
					}
				}
			}
		}
	}

}
