/*
 * Shows and carries out the gold-and-cards upgrade of the tank selected in the garage.
 * RefreshUpgradePrice caches the tank id, gold price and card cost of the next level, lays out the
 * price text, and enables or greys out the button. Click later spends those cached amounts, raises
 * the tank's level, logs an analytics event and asks the garage scroll to refresh its selected
 * cell.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonUpgradeTank : MonoBehaviour
{
    private Button btn;

    public Sprite activeSprite;
    public Sprite passiveSprite;

    public Image imageArrowUp;
    public Text textUpgrade;
    public Text textUpgradePrice;

    public GameObject shineGO;
    int price;
    int countCardsForUpgrade;
    /// <summary>
    /// The id, price and card cost are set by RefreshUpgradePrice and read by Click, so the amounts
    /// spent are those last shown.
    /// </summary>
    string selectedTankId;


    void Start()
    {
    }


    void SetIsActive(bool value)
    {
        // The Button is fetched on first use, so this works whenever RefreshUpgradePrice happens
        // to run first.
        if (!btn)
            btn = GetComponent<Button>();
        if (value)
        {
            btn.image.sprite = activeSprite;
            imageArrowUp.color = Color.white;
            textUpgrade.color = new Color(0.9647059f, 0.9333334f, 0.4352941f);
            textUpgradePrice.color = Color.white;
            shineGO.SetActive(true);
        }
        else
        {
            btn.image.sprite = passiveSprite;
            Color colorPassive = new Color(0.3803922f, 0.4509804f, 0.5058824f);
            imageArrowUp.color = colorPassive;
            textUpgrade.color = colorPassive;
            textUpgradePrice.color = Color.red;
            shineGO.SetActive(false);
        }
        // A greyed-out button also stops taking clicks.
        btn.interactable = value;
    }

    public void RefreshUpgradePrice(TankSavedData tankData, TankInfo tankInfo)
    {
        selectedTankId = tankData.id;
        // Both costs are for level + 1, the level the tank would reach.
        price = HeroTanksManager.instance.GetCountGoldForUpgrade(tankInfo.rarity, tankData.level + 1);
        countCardsForUpgrade = HeroTanksManager.instance.GetCountCardsForUpgrade(tankData.level + 1);
        textUpgradePrice.text = "" + price;
        RectTransform rt = textUpgradePrice.GetComponent<RectTransform>();
        if (rt)
            rt.anchoredPosition = new Vector2(-50 - textUpgradePrice.preferredWidth, rt.anchoredPosition.y);
        bool isActive = PlayerManager.instance.IsAvailableUpgradeTank(tankData.id);
        SetIsActive(isActive);
    }

    public void Click()
    {
        SoundManager.instance.PlaySound(SoundManager.instance.upgradeSound, 1f);
        // IncGold and IncCountCards are given negative amounts, so they spend the cached price and
        // cards.
        PlayerManager.instance.IncGold(-price);
        PlayerManager.instance.IncCountCards(selectedTankId, -countCardsForUpgrade);
        int level = PlayerManager.instance.IncreaseTankLevel(PlayerManager.instance.garage.selectedGarageTankId);

        // Logged after the upgrade, so "Level" is the new level returned by IncreaseTankLevel, and
        // before the refresh, which caches the next level's prices.
        string nameEvent = "UpgradeTank";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("TankID", PlayerManager.instance.garage.selectedGarageTankId);
        parameters.Add("Level", "" + level);
        parameters.Add("PriceCards", "" + countCardsForUpgrade);
        parameters.Add("PriceGold", "" + price);
        AnalyticsManager.LogEvent(nameEvent, parameters, false);

        GarageTanksScroll garageTankScroll = FindObjectOfType<GarageTanksScroll>();
        if (garageTankScroll)
            garageTankScroll.RefreshSelectedCell();
    }
}   
