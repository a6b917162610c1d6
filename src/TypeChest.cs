/// <summary>
/// Chest kinds; Unknown comes first, so it is the default value.
/// </summary>
public enum TypeChest
{
    Unknown,
    Drop,
    Hours4,
    Hours12
}
