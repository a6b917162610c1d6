/*
 * Drives the button that unlocks a tank with cards or gems. RefreshBuyPrice caches the tank id,
 * the required and owned card counts and the gem price per card, then fills the labels and enables
 * or disables the button. Click reuses those cached values, so RefreshBuyPrice must run before
 * Click and again whenever the counts change. Both purchase paths raise the level of the tank
 * selected in the garage and then refresh the garage scroll's selected cell.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonBuyTank : MonoBehaviour {

	public Sprite activeSprite;
	public Sprite passiveSprite;

	public Text text1;
	public Text textBuyPrice;
	public Text textUnlock;

    public GameObject shineGO;

	private Button btn;
	private string selectedTankId;
	private int countCardsForUpgrade;
	private int countCardsInInventory;
	private int priceCardInGems;

	void Start () {

	}

	public void SetIsActive(bool value)
	{
		// The Button is fetched on first use, because no other method assigns btn.
		if (!btn) {
			btn = this.GetComponent<Button>();
		}

		if (value)
		{
			btn.image.sprite = activeSprite;
			text1.color = new Color(246.0f/255.0f, 238.0f/255.0f, 111.0f/255.0f);
			textBuyPrice.color = Color.white;
            shineGO.SetActive(true);
		}
		else
		{
			btn.image.sprite = passiveSprite;
			text1.color = new Color(97.0f/255.0f, 115.0f/255.0f, 129.0f/255.0f);
			textBuyPrice.color = Color.red;
            shineGO.SetActive(false);
        }
		btn.interactable = value;
	}

	public void RefreshBuyPrice(TankSavedData tankData, TankInfo tankInfo)
	{
		selectedTankId = tankData.id;
		countCardsForUpgrade = tankInfo.countCardsForBuy;
		countCardsInInventory = PlayerManager.instance.GetCountCardsForTank(selectedTankId);
		priceCardInGems = HeroTanksManager.instance.GetPriceCardInGems(tankInfo.rarity);
		// Worked example: 10 cards needed, 4 owned and 5 gems per card gives "for 6 cards" and a
		// price of 30. When enough cards are owned the difference can be zero or negative, but
		// both labels are hidden a few lines below.
		text1.text = "for "+(countCardsForUpgrade - countCardsInInventory)+" cards";
		textBuyPrice.text = "" + (priceCardInGems * (countCardsForUpgrade - countCardsInInventory));
		// The button is usable with enough cards to unlock outright, or with enough gems to buy the
		// missing cards.
		bool hasEnoughCards = (countCardsInInventory >= countCardsForUpgrade);
		bool hasEnoughGems = (PlayerManager.instance.inventory.gems >= (countCardsForUpgrade - countCardsInInventory) * priceCardInGems);

		text1.gameObject.SetActive(!hasEnoughCards);
		textBuyPrice.gameObject.SetActive(!hasEnoughCards);
		textUnlock.gameObject.SetActive(hasEnoughCards);
		SetIsActive(hasEnoughCards || hasEnoughGems);
	}

	public void Click()
	{
		// With enough cards, only the required count of cards is spent. Otherwise all owned cards
		// are spent and the shortfall is paid in gems. For example, 4 owned of 10 at 5 gems each
		// spends 4 cards and 30 gems.
		if (countCardsInInventory >= countCardsForUpgrade)
		{
            SoundManager.instance.PlaySound(SoundManager.instance.buySound, 1.0f);
            PlayerManager.instance.IncCountCards(selectedTankId, -countCardsForUpgrade);
            PlayerManager.instance.IncreaseTankLevel(PlayerManager.instance.garage.selectedGarageTankId);
            GarageTanksScroll garageTanksScroll = FindObjectOfType<GarageTanksScroll>();
			if (garageTanksScroll)
				garageTanksScroll.RefreshSelectedCell();
		}
		else if (PlayerManager.instance.inventory.gems >= (countCardsForUpgrade - countCardsInInventory) * priceCardInGems)
		{
            SoundManager.instance.PlaySound(SoundManager.instance.buySound, 1.0f);
            PlayerManager.instance.IncCountCards(selectedTankId, -countCardsInInventory);
            PlayerManager.instance.IncGems(-(countCardsForUpgrade - countCardsInInventory) * priceCardInGems);
            PlayerManager.instance.IncreaseTankLevel(PlayerManager.instance.garage.selectedGarageTankId);
            GarageTanksScroll garageTanksScroll = FindObjectOfType<GarageTanksScroll>();
			if (garageTanksScroll)
				garageTanksScroll.RefreshSelectedCell();
		}
	}

}
