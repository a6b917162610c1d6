/*
 * Shows badge objects that tell the player something is available, reading its state from
 * PlayerManager. Refresh runs once at Start. It hides every badge before deciding which one to
 * show, so it can be called again whenever that state changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvailableSomething : MonoBehaviour {

    public bool checkUpgradeTank;
    public bool checkBuyChest;
    public bool checkInventory;

    public GameObject viewAvailableUpgradeTank;
    public GameObject viewAvailableBuyChest;
    public GameObject viewAvailableInventory;
    public Text textInventoryCount;

	
	void Start () {
        Refresh();
	}


    public void Refresh()
    {
        viewAvailableUpgradeTank.SetActive(false);
        viewAvailableBuyChest.SetActive(false);
        viewAvailableInventory.SetActive(false);

        // Only the first true flag is acted on, checked in the order upgrade, chest, inventory.
        // The chest branch shows nothing.
        if (checkUpgradeTank)
        {
            if (PlayerManager.instance.IsAvailableUpgradeAnyTank()) {
                viewAvailableUpgradeTank.SetActive(true);
            }
        }
        else
        {
            if (checkBuyChest) {

            }
            else 
            {
                if (checkInventory) {
                    int count = PlayerManager.instance.GetCountInventorySlots();
                    // A count of zero or less leaves the badge hidden and its text unchanged.
                    if (count > 0)
                    {
                        viewAvailableInventory.SetActive(true);
                        textInventoryCount.text = "" + count;
                    }
                }
            }
        }
    }
}
