/*
 * Builds a chest's reward, credits it to the player and lays it out as a grid of cells.
 * GenerateLoot looks up the loot table for this chest type and level. It sets the gold, may roll
 * gems, and picks distinct guaranteed tank cards. Extra cards are shared out among those tanks by
 * rarity weight. RefreshGenerateLoot adds that loot to the inventory, then fills the scroll
 * content three cells per row. For drop chests opened outside the inventory screen, the shown loot
 * builds up in saveLoot. DoubleLoot credits one saved entry again and doubles its shown value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class ChestLoot : MonoBehaviour
{
    GameProgressData gameProgress;

    /// <summary>
    /// Set by DoubleLoot. Nothing in this class reads it.
    /// </summary>
    [HideInInspector]
    public bool rewarded;
    [HideInInspector]
    public bool inInventory;

    [Space]
    public RectTransform prefabLootChestCell;
    /// <summary>
    /// Stays 0 unless the chest is a drop chest, which uses 120.
    /// </summary>
    float spaceBetweenRows;
    float spaceBetweenCells = 30;

    public ScrollRect scrollRect;

    [Space]
    public Sprite spriteIconGems;
    public Sprite spriteIconGold;
    public TypeChest typeChest = TypeChest.Unknown;
    [HideInInspector]
    public Dictionary<string, int> saveLoot = new Dictionary<string, int>();

    void Start()
    {
        if (FindObjectOfType<Inventory>() != null)
        {
            inInventory = true;
        }
    }

    /// <summary>
    /// A level of -1 means the player's current level. Drop chests use CurrentLevelIndex, the
    /// others the selected level. A level outside lootFromLevels yields an empty dictionary.
    /// </summary>
    Dictionary<string, int> GenerateLoot(int level)
    {
        Dictionary<string, int> loot = new Dictionary<string, int>();

        foreach (ChestInfo chestInfo in HeroTanksManager.instance.chests)
        {
            // Only loot tables whose chest type matches this one are used. If several match, each
            // adds to the same dictionary.
            if (chestInfo.typeChest == typeChest)
            {
                // Once -1 has been resolved, level keeps that value, so any later matching table
                // uses it too.
                if (level == -1)
                {
                    if (chestInfo.typeChest == TypeChest.Drop)
                    {
                        level = PlayerManager.instance.CurrentLevelIndex;
                    }
                    else
                    {
                        level = PlayerManager.instance.GetCurrentLevel() - 1;
                    }
                }
                // A level outside the table adds nothing, so the dictionary can come back empty.
                if (level >= 0 && level < chestInfo.lootFromLevels.Length)
                {
                    LootChestInfo levelLoot = chestInfo.lootFromLevels[level];
                    HashSet<TankInfo> guaranteedLoot = new HashSet<TankInfo>();
                    loot["gold"] = levelLoot.countGold;
                    // Random.Range(0, 100) gives 0–99, so a chancePercentage of 30 passes 30 times
                    // in 100.
                    if (Random.Range(0, 100) < levelLoot.chancePercentage)
                    {
                        // The integer Random.Range excludes its upper bound, hence maxGems + 1,
                        // which lets maxGems itself be rolled.
                        loot["gems"] = Random.Range(levelLoot.minGems, levelLoot.maxGems + 1);
                    }
                    for (int i = 0; i < levelLoot.countGuaranteedCardTypes; i++)
                    {
                        Rarity rarity = GetRandomCard(levelLoot.weightCommon, levelLoot.weightRare, levelLoot.weightEpic,
                            levelLoot.weightLegendary);
                        // A fixed rarity at index i overrides the weighted roll for that slot.
                        // Slots past the end of the list keep the roll.
                        if (levelLoot.guaranteedRarityCards.Count > 0 && i < levelLoot.guaranteedRarityCards.Count)
                        {
                            rarity = levelLoot.guaranteedRarityCards[i];
                        }
                        // Up to 100 draws look for a tank not yet picked. If every tank of that
                        // rarity is already in the set, the slot adds no card.
                        for (int j = 0; j < 100; j++)
                        {
                            if (guaranteedLoot.Add(GetRandomTank(rarity)))
                            {
                                break;
                            }
                        }
                    }

                    // Holds one weight per guaranteed tank, in the set's own order. The later
                    // ElementAt(j) relies on that order, and the set is not changed in between.
                    List<int> weightRare = new List<int>();
                    foreach (TankInfo card in guaranteedLoot)
                    {
                        switch (card.rarity)
                        {
                            case Rarity.Common:
                                weightRare.Add(levelLoot.weightCommon);
                                break;
                            case Rarity.Rare:
                                weightRare.Add(levelLoot.weightRare);
                                break;
                            case Rarity.Epic:
                                weightRare.Add(levelLoot.weightEpic);
                                break;
                            case Rarity.Legendary:
                                weightRare.Add(levelLoot.weightLegendary);
                                break;
                        }
                    }

                    int totalWeightRare = 0;
                    foreach (int weight in weightRare)
                    {
                        totalWeightRare += weight;
                    }

                    foreach (TankInfo item in guaranteedLoot)
                    {
                        loot[item.id] = 1;
                    }

                    // Extra cards are countCard minus the distinct tanks already given. Each picks
                    // one of those tanks by cumulative weight. With a common tank at weight 60 and
                    // an epic one at weight 10, a roll of 0–59 picks the common tank and 60–69 the
                    // epic one.
                    for (int i = 0, count = levelLoot.countCard - guaranteedLoot.Count; i < count; i++)
                    {
                        TankInfo card = null;
                        int randomWeight = Random.Range(0, totalWeightRare);
                        int cumulativeWeight = 0;
                        for (int j = 0; j < weightRare.Count; j++)
                        {
                            cumulativeWeight += weightRare[j];
                            if (cumulativeWeight > randomWeight)
                            {
                                card = guaranteedLoot.ElementAt(j);
                                break;
                            }
                        }
                        // With no guaranteed tanks the total weight is 0, so no card is found and
                        // an error is logged for each extra card.
                        if (card != null)
                        {
                            if (loot.ContainsKey(card.id))
                            {
                                loot[card.id]++;
                            }
                        }
                        else
                        {
                            Debug.LogError("something goes wrong during random card generation");
                        }
                    }
                }
            }
        }

        return loot;
    }

    Rarity GetRandomCard(int wCommon, int wRare, int wEpic, int wLegendary)
    {
        // The weights split 0..total-1 into bands in the order Common, Rare, Epic, Legendary. With
        // 50, 30, 15 and 5, a roll of 85 is past 50 and 80 but under 95, so it is Epic.
        int totalWeight = wCommon + wRare + wEpic + wLegendary;
        int randomWeight = Random.Range(0, totalWeight);

        if (randomWeight < wCommon)
        {
            return Rarity.Common;
        }
        else if (randomWeight < wCommon + wRare)
        {
            return Rarity.Rare;
        }
        else if (randomWeight < wCommon + wRare + wEpic)
        {
            return Rarity.Epic;
        }
        else
        {
            return Rarity.Legendary;
        }
    }

    TankInfo GetRandomTank(Rarity rarity)
    {
        List<TankInfo> tanks = new List<TankInfo>();
        foreach (TankInfo tank in HeroTanksManager.instance.tanks)
        {
            if (tank.rarity == rarity)
            {
                tanks.Add(tank);
            }
        }

        if (tanks.Count > 0)
        {
            int index = Random.Range(0, tanks.Count);
            return tanks[index];
        }

        // Returns null when no tank has this rarity.
        return null;
    }

    public void DoubleLoot(string key)
    {
        PlayerManager player = PlayerManager.instance;
        Dictionary<string, int> newLoot = new Dictionary<string, int>();
        // saveLoot must already hold the key. The same amount is credited once more, then the
        // saved value is doubled so the display matches what was given.
        newLoot.Add(key, saveLoot[key]);
        player.AddLootToInventory(newLoot);
        saveLoot[key] *= 2;
        rewarded = true;
    }

    public void RefreshGenerateLoot(int chestLevel = -1)
    {
        if (typeChest == TypeChest.Drop)
        {
            spaceBetweenRows = 120;
        }
        float offsetX = 0f;
        // Cells are placed downward from the top of the content.
        float offsetY = -spaceBetweenRows;
        Dictionary<string, int> loot = GenerateLoot(chestLevel);
        // The freshly generated loot is credited before any merge, so amounts already in saveLoot
        // are not credited again.
        PlayerManager.instance.AddLootToInventory(loot);
        if (typeChest == TypeChest.Drop && !inInventory)
        {
            if (saveLoot.Count != 0)
            {
                foreach (string key in saveLoot.Keys)
                {
                    if (loot.ContainsKey(key))
                    {
                        loot[key] += saveLoot[key];
                    }
                    else
                    {
                        loot.Add(key, saveLoot[key]);
                    }
                }
            }
            // From here on the display shows the running total for the drop chest, not just this
            // roll.
            saveLoot = loot;
        }

        TankUpgradeMenu.RemoveAllChildren(scrollRect.content.transform);
        // Rounds up to whole rows. With 4 entries, 4/3 ≈ 1.33 rounds to 1, which is less than
        // 1.33, so it becomes 2 rows.
        int countRows = Mathf.RoundToInt(loot.Count / 3f);
        if (countRows < loot.Count / 3f)
            countRows++;
        scrollRect.content.sizeDelta = new Vector2(scrollRect.content.sizeDelta.x,
            (prefabLootChestCell.rect.height + spaceBetweenRows) * countRows);
        int countCells = 0;
        foreach (KeyValuePair<string, int> lootItem in loot)
        {
            if (prefabLootChestCell)
            {
                countCells++;
                RectTransform newCell = Instantiate(prefabLootChestCell, scrollRect.content);
                // The first, second and third cell of each row go left of centre, at centre and
                // right of centre. Only the third moves offsetY down to the next row.
                switch (countCells % 3)
                {
                    case 1:
                        newCell.anchoredPosition = new Vector2(
                            offsetX - newCell.rect.width * newCell.localScale.x - spaceBetweenCells, offsetY);
                        break;
                    case 2:
                        newCell.anchoredPosition = new Vector2(offsetX, offsetY);
                        break;
                    case 0:
                        newCell.anchoredPosition =
                            new Vector2(offsetX + newCell.rect.width * newCell.localScale.x + spaceBetweenCells,
                                offsetY);
                        offsetY -= (newCell.rect.height * newCell.localScale.y + spaceBetweenRows);
                        break;
                }

                LootFromChestCell ownerCell = newCell.GetComponent<LootFromChestCell>();
                if (ownerCell)
                {
                    Sprite icon = null;
                    if (lootItem.Key == "gold")
                    {
                        icon = spriteIconGold;
                    }
                    else if (lootItem.Key == "gems")
                    {
                        icon = spriteIconGems;
                    }
                    else
                    {
                        // Any key other than "gold" or "gems" is treated as a tank id.
                        TankInfo info = HeroTanksManager.instance.GetTankInfo(lootItem.Key);
                        icon = info.icon;
                    }
                    ownerCell.SetData(lootItem.Key, lootItem.Value, icon);
                }
            }
        }
    }
}
