/*
 * Offers a paid repair that reloads the current level scene from the wave reached. Start sets the
 * price once, based on how many repairs were already bought. The button is enabled only if the
 * player has at least that many gems.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonRepair : MonoBehaviour {

	public Sprite spriteBkgActive;
	public Sprite spriteBkgPassive;
	public Sprite spriteIconActive;
	public Sprite spriteIconPassive;
	public Text textPrice;
	public Text textName;
	public Image imageIcon;

	private Button btn;
	private int price;

	void Start () {
		btn = GetComponent<Button>();
		// Repairs number 0 to 4 cost 20, 32, 50, 80 and 130 gems; every later repair stays at 130.
		if (SuperWaveSpawner.numberTryRepair == 0) {
			price = 20;
		} else if (SuperWaveSpawner.numberTryRepair == 1) {
			price = 32;
		} else if (SuperWaveSpawner.numberTryRepair == 2) {
			price = 50;
		} else if (SuperWaveSpawner.numberTryRepair == 3) {
			price = 80;
		} else if (SuperWaveSpawner.numberTryRepair == 4) {
			price = 130;
		} else {
			price = 130;
		}

		textPrice.text = "" + price;

		SetIsActive(PlayerManager.instance.inventory.gems >= price);
	}

	public void SetIsActive(bool value)
	{
		if (value)
		{
			btn.image.sprite = spriteBkgActive;
			imageIcon.sprite = spriteIconActive;
			textPrice.color = Color.white;
			textName.color = Color.white;
			btn.interactable = true;
		}
		else
		{
			btn.image.sprite = spriteBkgPassive;
			imageIcon.sprite = spriteIconPassive;
			textPrice.color = new Color32(180, 180, 180, 255);
			textName.color = new Color32(180, 180, 180, 255);
			btn.interactable = false;
		}
	}

	public void Click()
	{
		if (PlayerManager.instance.inventory.gems >= price)
		{
			string eName = "Repair";
			Dictionary<string, string> eData = new Dictionary<string, string>();
			eData.Add("Level", PlayerManager.instance.GetCurrentLevelInfo().nameScene);
			eData.Add("Price", "" + price);
			AnalyticsManager.LogEvent(eName, eData, false);

			// Gems are deducted before the reload starts. The static repair counter and start wave
			// index carry into the reloaded scene, and the time scale is reset to 1.
			PlayerManager.instance.IncGems(-price);
			string nameScene = PlayerManager.instance.GetCurrentLevelInfo().nameScene;
			LoadingScreenManager.LoadScenes(nameScene, NewMainMenu.GetNameMenuInGameScene(nameScene), Color.black);
			SuperWaveSpawner.numberTryRepair++;
			SuperWaveSpawner.startWaveIndex = SuperWaveSpawner.currentWaveIndex;
			Time.timeScale = 1;
		}
		else
		{
			// Without enough gems, a click only greys the button out.
			SetIsActive(false);
		}
	}

}
