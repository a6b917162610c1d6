/*
 * Drives one tank button in the garage list and keeps its look in step with the player's saved
 * tank data. SetTankData stores the data and RefreshView redraws the name, level, icon, rarity
 * stars and card counts from the tank lookup. Click hands the cell to the garage scroll, records
 * the tank as the garage's selected tank and refreshes the garage. SetSelected toggles the
 * highlight and runs a short scale animation. While the cell is selected, each redraw also
 * reprices the garage's upgrade button for this tank.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ButtonTankCell : MonoBehaviour
{
    #region Private fields

    private RectTransform rt;
    /// <summary>
    /// Starts false, so the first SetSelected(true) passes the same-value check in SetSelected.
    /// </summary>
    private bool isSelected;

    #endregion

    #region Public fields

    public GameObject selectedObj;
    public TankSavedData tankData;
    public Image iconImage;
    public GameObject tankPrefab;

    [Header("Element for transparent")]
    public Image imageSelected;

    public Text textName;
    public Text textLevel;
    public Image imageIcon;
    public Image imageStar1;
    public Image imageStar2;
    public Image imageStar3;
    public Image imageStar4;
    public Image imageGreenBkg;
    public Text textCards;
    public Text textNeedCards;

    #endregion

    #region Unity lifecycle

    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        // The highlight starts hidden, matching isSelected being false.
        selectedObj.SetActive(false);
    }

    #endregion

    public void SetSelected(bool value)
    {
        // A repeat call with the same value returns here, so the animation is not restarted and
        // the view is not redrawn.
        if (isSelected == value)
            return;
        isSelected = value;
        if (selectedObj)
            selectedObj.SetActive(isSelected);
        // Stops any scale animation still running, so two coroutines never write the scale at
        // once.
        StopAllCoroutines();
        StartCoroutine(Selected(value, 0.1f));
        // Redraws after isSelected changes, so a newly selected cell also reprices the upgrade
        // button.
        RefreshView();
    }

    private IEnumerator Selected(bool value, float duration)
    {
        if (rt)
        {
            // The animation starts from the current scale, so an interrupted one carries on from
            // wherever it stopped.
            var currentScale = rt.localScale;
            var needScale = Vector3.one;
            if (value)
                needScale *= 1.3f;
            float t = 0f;
            while (t < 1f)
            {
                // With a duration of 0.1 s, t reaches 1 after about 0.1 s of frames. A last step
                // past 1 is harmless because Vector3.Lerp clamps t to the 0–1 range.
                t += Time.deltaTime / duration;
                rt.localScale = Vector3.Lerp(currentScale, needScale, t);
                yield return null;
            }
        }
    }

    public void Click()
    {
        GarageTanksScroll ownerScroll = FindObjectOfType<GarageTanksScroll>();
        if (ownerScroll)
        {
            ownerScroll.SelectedCell(this);
            // Only set when a scroll was found. RefreshGarage runs either way.
            PlayerManager.instance.garage.selectedGarageTankId = tankData.id;
        }

        PlayerManager.instance.RefreshGarage();
    }

    public void SetTankData(TankSavedData data)
    {
        tankData = data;
        RefreshView();
    }

    public void RefreshView()
    {
        // With no icon image assigned, nothing on the cell is redrawn.
        if (iconImage)
        {
            TankInfo tankInfo = HeroTanksManager.instance.GetTankInfo(tankData.id);
            tankPrefab = tankInfo.prefab;
            textName.text = tankInfo.name;
            textLevel.text = "" + tankData.level;
            // A level of 0 means the tank is locked, so it gets the locked icon.
            SetActive(tankData.level > 0, tankInfo.icon, tankInfo.iconLocked, tankData.level >= tankInfo.maxLevel);
            SetRarity(tankInfo.rarity);
            if (isSelected)
            {
                Garage garage = FindObjectOfType<Garage>();
                if (garage)
                    garage.buttonUpgrade.RefreshUpgradePrice(tankData, tankInfo);
            }
            textCards.text = "" + PlayerManager.instance.GetCountCardsForTank(tankData.id);
            // A locked tank shows the cards needed to buy it. An owned tank shows the cards for
            // its next level, so level 2 shows the cost of level 3.
            if (tankData.level == 0)
            {
                textNeedCards.text = "" + tankInfo.countCardsForBuy;
            }
            else
            {
                textNeedCards.text = "" +
                                     HeroTanksManager.instance.GetCountCardsForUpgrade(tankData.level + 1);
            }
        }
    }

    public TankSavedData GetTankData()
    {
        return tankData;
    }

    private void SetRarity(Rarity rarity)
    {
        // Every star is hidden first, so a rarity outside the four cases shows none.
        imageStar1.gameObject.SetActive(false);
        imageStar2.gameObject.SetActive(false);
        imageStar3.gameObject.SetActive(false);
        imageStar4.gameObject.SetActive(false);
        switch (rarity)
        {
            case Rarity.Common:
                imageStar1.gameObject.SetActive(true);
                break;
            case Rarity.Rare:
                imageStar1.gameObject.SetActive(true);
                imageStar2.gameObject.SetActive(true);
                break;
            case Rarity.Epic:
                imageStar1.gameObject.SetActive(true);
                imageStar2.gameObject.SetActive(true);
                imageStar3.gameObject.SetActive(true);
                break;
            case Rarity.Legendary:
                imageStar1.gameObject.SetActive(true);
                imageStar2.gameObject.SetActive(true);
                imageStar3.gameObject.SetActive(true);
                imageStar4.gameObject.SetActive(true);
                break;
        }
    }

    public void SetActive(bool isUnlocked, Sprite unlockedIcon, Sprite lockedIcon, bool isMaxUpgrade)
    {
        if (isUnlocked)
        {
            iconImage.sprite = unlockedIcon;
        }
        else
        {
            iconImage.sprite = lockedIcon;
        }
    }

    public bool IsSelected()
    {
        return isSelected;
    }
}
