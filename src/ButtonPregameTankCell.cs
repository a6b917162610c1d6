/*
 * A tank cell in the pregame scroll. SetTankData fills the name, level, icon and rarity stars.
 * Click records the tank as the one to play and hands the cell to PregameTanksScroll. SetSelected
 * toggles a marker and animates the cell's scale.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ButtonPregameTankCell : MonoBehaviour {

	private RectTransform rt;
	private bool isSelected = false;

	public GameObject selectedObj;
	public TankSavedData tankData;

	public Text textName;
	public Text textLevel;
	public Image iconImage;
	public Image imageStar1;
	public Image imageStar2;
	public Image imageStar3;
	public Image imageStar4;

	public GameObject tankPrefab;

	void Awake()
	{
		rt = GetComponent<RectTransform>();
		selectedObj.SetActive(false);
	}

	public void SetSelected(bool value)
	{
		// Returning when the value is unchanged keeps a repeated call from restarting the scale
		// animation.
		if (isSelected == value) return;
		isSelected = value;
		if (selectedObj)
		{
			selectedObj.SetActive(isSelected);	
		}
		// Stops any running scale animation, so two coroutines never write localScale at once.
		StopAllCoroutines();
		StartCoroutine(Selected(value, 0.1f));
	}

	private IEnumerator Selected(bool value, float duration)
	{
		if (rt)
		{
			Vector3 currentScale = rt.localScale;
			Vector3 needScale = Vector3.one;
			// The target scale is 1.3 when selected and 1 otherwise. With duration 0.1 at 60 fps,
			// t reaches 1 in about six frames, and Vector3.Lerp clamps any overshoot past 1.
			if (value) needScale *= 1.3f;
			float t = 0;
			while (t < 1)
			{
				t += Time.deltaTime / duration;
				rt.localScale = Vector3.Lerp(currentScale, needScale, t);
				yield return null;
			}
		}
	}

	public void Click()
	{
		PlayerManager.instance.garage.selectedPlayTankId = tankData.id;
		PregameTanksScroll pregameTanksScroll = FindObjectOfType<PregameTanksScroll>();
		if (pregameTanksScroll)
			pregameTanksScroll.SelectedCell(this);
	}

	public void SetTankData(TankSavedData data)
	{
		tankData = data;
		// The display fields are filled only when iconImage is assigned; tankData is stored either
		// way.
		if (iconImage)
		{
			TankInfo tankInfo = HeroTanksManager.instance.GetTankInfo(tankData.id);
			tankPrefab = tankInfo.prefab;
			textName.text = tankInfo.name;
			textLevel.text = "" + data.level;
			iconImage.sprite = tankInfo.icon;
			SetRarity(tankInfo.rarity);
		}
	}

	public TankSavedData GetTankData()
	{
		return tankData;
	}

	private void SetRarity(Rarity rarity)
	{
		imageStar1.gameObject.SetActive(false);
		imageStar2.gameObject.SetActive(false);
		imageStar3.gameObject.SetActive(false);
		imageStar4.gameObject.SetActive(false);
		// Common, Rare, Epic and Legendary show one to four stars; any other rarity leaves all
		// four hidden.
		if (rarity == Rarity.Common)
		{
			imageStar1.gameObject.SetActive(true);
		}
		else if (rarity == Rarity.Rare)
		{
			imageStar1.gameObject.SetActive(true);
			imageStar2.gameObject.SetActive(true);
		}
		else if (rarity == Rarity.Epic)
		{
			imageStar1.gameObject.SetActive(true);
			imageStar2.gameObject.SetActive(true);
			imageStar3.gameObject.SetActive(true);
		}
		else if (rarity == Rarity.Legendary)
		{
			imageStar1.gameObject.SetActive(true);
			imageStar2.gameObject.SetActive(true);
			imageStar3.gameObject.SetActive(true);
			imageStar4.gameObject.SetActive(true);
		}
	}

	public bool IsSelected()
	{
		return isSelected;
	}
}
