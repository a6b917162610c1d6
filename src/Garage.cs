using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garage tab for the selected garage tank: the upgrade button for an owned tank, the buy
/// button otherwise, and a cell per passive skill.
/// </summary>
public class Garage : MonoBehaviour
{
    public ButtonUpgradeTank buttonUpgrade;
    public ButtonBuyTank buttonBuy;

    [Header("Passive skills")]
    public ButtonPassiveSkillCell prefabSkillCell;
    public Transform skillsContent;
    public GameObject skillView;
    public Image imageSkill;

    public void Refresh()
    {
        string id = PlayerManager.instance.garage.selectedGarageTankId;
        TankInfo info = HeroTanksManager.instance.GetTankInfo(id);
        if (info == null)
            return;
        TankSavedData data = PlayerManager.instance.GetTankData(id);
        bool isOwned = data.level > 0;
        buttonUpgrade.gameObject.SetActive(isOwned);
        buttonBuy.gameObject.SetActive(!isOwned);
        if (isOwned)
        {
            buttonUpgrade.RefreshUpgradePrice(data, info);
        }
        else
        {
            buttonBuy.RefreshBuyPrice(data, info);
        }

        TankUpgradeMenu.RemoveAllChildren(skillsContent);
        foreach (PassiveSkill skill in info.passiveSkills)
        {
            Instantiate(prefabSkillCell, skillsContent).SetPassiveSkill(skill);
        }
    }

    public void ClickSkill(PassiveSkill skill)
    {
        skillView.SetActive(true);
        imageSkill.sprite = skill.icon;
    }
}
