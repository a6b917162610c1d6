using System;
using System.Collections.Generic;

/// <summary>
/// Everything PlayerManager saves. Levels are 1-based: currentLevel is the selected one,
/// countOpenedLevels the levels that can be played.
/// </summary>
[Serializable]
public class GameProgressData
{
    public InventoryData inventory = new InventoryData();
    public GarageData garage = new GarageData();
    public List<TankSavedData> tanks = new List<TankSavedData>();
    public int currentLevel = 1;
    public int countOpenedLevels = 1;
}
