/*
 * Serializable record of a chest type, a level index and a count.
 */
using System;

[Serializable]
public class ChestData
{
    public TypeChest type;
    public int levelIndex;
    public int count;
}
