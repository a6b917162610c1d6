using System;
using System.Collections.Generic;

/// <summary>
/// What a chest holds for one level: gold, gems by chance, and countCard cards over
/// countGuaranteedCardTypes tank types drawn by rarity weight.
/// </summary>
[Serializable]
public class LootChestInfo
{
    public int countGold;
    public int chancePercentage;
    public int minGems;
    public int maxGems;
    public int countCard;
    public int countGuaranteedCardTypes;
    public List<Rarity> guaranteedRarityCards = new List<Rarity>();
    public int weightCommon;
    public int weightRare;
    public int weightEpic;
    public int weightLegendary;
}
