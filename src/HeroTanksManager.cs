using UnityEngine;

/// <summary>
/// The game's tank and chest tables, kept across scene loads. Upgrade tables are read by the
/// level the tank rises to: entry 0 prices level 2; a level past the table takes its last entry.
/// </summary>
public class HeroTanksManager : MonoBehaviour
{
    public static HeroTanksManager instance;

    public TankInfo[] tanks;
    public ChestInfo[] chests;

    [Header("Price tables")]
    public int[] countGoldForUpgrade;
    // Gold multiplier per Rarity: Common, Rare, Epic, Legendary.
    public int[] goldFactorForRarity = { 1, 2, 4, 8 };
    public int[] countCardsForUpgrade;
    // Gems for one card, per Rarity.
    public int[] priceCardInGems = { 2, 10, 50, 250 };

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public TankInfo GetTankInfo(string id)
    {
        foreach (TankInfo tank in tanks)
        {
            if (tank.id == id)
            {
                return tank;
            }
        }
        return null;
    }

    public int GetCountGoldForUpgrade(Rarity rarity, int level)
    {
        return ReadTable(countGoldForUpgrade, level) * goldFactorForRarity[(int)rarity];
    }

    public int GetCountCardsForUpgrade(int level)
    {
        return ReadTable(countCardsForUpgrade, level);
    }

    public int GetPriceCardInGems(Rarity rarity)
    {
        return priceCardInGems[(int)rarity];
    }

    int ReadTable(int[] table, int level)
    {
        return table[Mathf.Clamp(level - 2, 0, table.Length - 1)];
    }
}
