using System;

[Serializable]
public class ChestInfo
{
    public TypeChest typeChest;
    // One entry per level index.
    public LootChestInfo[] lootFromLevels;
}
