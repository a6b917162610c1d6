/// <summary>
/// Tank and card rarity, ordered from Common to Legendary.
/// </summary>
public enum Rarity
{
    Common,
    Rare,
    Epic,
    Legendary
}
