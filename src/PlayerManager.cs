using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's progress, kept across scene loads. The Inspector's progress is the new player's
/// start; a saved one replaces it in Awake, and every change is saved to PlayerPrefs at once.
/// </summary>
public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance;

    const string saveKey = "GameProgress";

    public LevelInfo[] levels;
    [SerializeField]
    GameProgressData progress = new GameProgressData();

    /// <summary>
    /// 0-based index of the level being played, set when a level's scenes are loaded; the
    /// selection may move on (CompleteLevel) while its chests stay tied to it.
    /// </summary>
    public int CurrentLevelIndex { get; set; }

    public InventoryData inventory
    {
        get { return progress.inventory; }
    }

    public GarageData garage
    {
        get { return progress.garage; }
    }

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
            if (PlayerPrefs.HasKey(saveKey))
            {
                progress = JsonUtility.FromJson<GameProgressData>(PlayerPrefs.GetString(saveKey));
            }
            CurrentLevelIndex = progress.currentLevel - 1;
        }
    }

    public void Save()
    {
        PlayerPrefs.SetString(saveKey, JsonUtility.ToJson(progress));
    }

    public int GetCurrentLevel()
    {
        return progress.currentLevel;
    }

    public void SetCurrentLevel(int number)
    {
        progress.currentLevel = number;
        Save();
    }

    public LevelInfo GetCurrentLevelInfo()
    {
        return levels[progress.currentLevel - 1];
    }

    public int GetCountOpenedLevels()
    {
        return progress.countOpenedLevels;
    }

    /// <summary>
    /// Opens the level after it and selects that one.
    /// </summary>
    public void CompleteLevel(int number)
    {
        int next = Mathf.Min(number + 1, levels.Length);
        progress.countOpenedLevels = Mathf.Max(progress.countOpenedLevels, next);
        progress.currentLevel = next;
        Save();
    }

    /// <summary>
    /// A tank not seen yet gets an entry with level 0 (not owned).
    /// </summary>
    public TankSavedData GetTankData(string id)
    {
        foreach (TankSavedData tank in progress.tanks)
        {
            if (tank.id == id)
            {
                return tank;
            }
        }
        TankSavedData newTank = new TankSavedData();
        newTank.id = id;
        progress.tanks.Add(newTank);
        return newTank;
    }

    public int GetCountCardsForTank(string id)
    {
        return GetTankData(id).cards;
    }

    public void IncCountCards(string id, int count)
    {
        GetTankData(id).cards += count;
        Save();
    }

    public void IncGold(int count)
    {
        progress.inventory.gold += count;
        Save();
    }

    public void IncGems(int count)
    {
        progress.inventory.gems += count;
        Save();
    }

    public int IncreaseTankLevel(string id)
    {
        TankSavedData tank = GetTankData(id);
        tank.level++;
        Save();
        return tank.level;
    }

    public bool IsAvailableUpgradeTank(string id)
    {
        TankSavedData tank = GetTankData(id);
        TankInfo info = HeroTanksManager.instance.GetTankInfo(id);
        int nextLevel = tank.level + 1;
        return tank.level > 0 && tank.level < info.maxLevel
            && progress.inventory.gold >= HeroTanksManager.instance.GetCountGoldForUpgrade(info.rarity, nextLevel)
            && tank.cards >= HeroTanksManager.instance.GetCountCardsForUpgrade(nextLevel);
    }

    public bool IsAvailableUpgradeAnyTank()
    {
        foreach (TankInfo info in HeroTanksManager.instance.tanks)
        {
            if (IsAvailableUpgradeTank(info.id))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// "gold" and "gems" go to the purse, any other key is a tank id and counts as its cards.
    /// </summary>
    public void AddLootToInventory(Dictionary<string, int> loot)
    {
        foreach (KeyValuePair<string, int> item in loot)
        {
            if (item.Key == "gold")
            {
                progress.inventory.gold += item.Value;
            }
            else if (item.Key == "gems")
            {
                progress.inventory.gems += item.Value;
            }
            else
            {
                GetTankData(item.Key).cards += item.Value;
            }
        }
        Save();
    }

    /// <summary>
    /// Adds count (-1 takes one away) to the chests of that type and level.
    /// </summary>
    public void AddChestToInventory(TypeChest type, int count, int levelIndex)
    {
        ChestData chest = progress.inventory.chests.Find(c => c.type == type && c.levelIndex == levelIndex);
        if (chest == null)
        {
            chest = new ChestData();
            chest.type = type;
            chest.levelIndex = levelIndex;
            progress.inventory.chests.Add(chest);
        }
        chest.count += count;
        Save();
    }

    public int GetCountInventorySlots()
    {
        return progress.inventory.chests.FindAll(c => c.count > 0).Count;
    }

    public void ActivateBooster(BoosterType type)
    {
        progress.inventory.boosters.Add(type);
        Save();
    }

    /// <summary>
    /// Saves what the garage screens changed and redraws the Garage when one is open.
    /// </summary>
    public void RefreshGarage()
    {
        Save();
        Garage garageScreen = FindObjectOfType<Garage>();
        if (garageScreen)
        {
            garageScreen.Refresh();
        }
    }
}
