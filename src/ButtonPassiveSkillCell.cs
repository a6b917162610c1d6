/*
 * Shows one passive skill icon and forwards clicks to the Garage. The icon is dimmed until the
 * tank selected in the garage reaches the level of the skill's first rank. SetPassiveSkill must
 * run before Click or RefreshView.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonPassiveSkillCell : MonoBehaviour {

	private PassiveSkill skill;
	public Image imageIcon;

	void Start () {

	}

	public void Click()
	{
		Garage garage = FindObjectOfType<Garage>();
		if (garage) {
			garage.ClickSkill(skill);
		}
	}

	public void SetPassiveSkill(PassiveSkill value)
	{
		skill = value;
		imageIcon.sprite = skill.icon;
		RefreshView();
	}

	public void RefreshView()
	{
		string garageTankId = PlayerManager.instance.garage.selectedGarageTankId;
		TankSavedData tankSavedData = PlayerManager.instance.GetTankData(garageTankId);
		// Example: levelOpened 3 with tank level 2 gives 20% alpha; tank level 3 gives full white.
		if (skill.ranks[0].levelOpened <= tankSavedData.level)
		{
			imageIcon.color = Color.white;
		}
		else
		{
			imageIcon.color  = new Color(1, 1, 1, 0.2f);
		}
	}
}
