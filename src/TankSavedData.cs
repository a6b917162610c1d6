using System;

/// <summary>
/// A tank's saved progress; level 0 means the player doesn't own it yet.
/// </summary>
[Serializable]
public class TankSavedData
{
    public string id;
    public int level;
    public int cards;
}
