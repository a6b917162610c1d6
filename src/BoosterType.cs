/// <summary>
/// Three booster kinds, numbered 0 to 2 in this order.
/// </summary>
public enum BoosterType
{
    Damage,
    Armor,
    Speed
}
