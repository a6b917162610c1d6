/*
 * Saved inventory: gold, gems, chest entries, and one booster item per activation.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class InventoryData
{
    public int gold;
    public int gems;
    public List<ChestData> chests = new List<ChestData>();
    public List<BoosterType> boosters = new List<BoosterType>();
}
