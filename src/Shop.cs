using UnityEngine;

/// <summary>
/// The shop tab; its chest loot view is where bought chests open.
/// </summary>
public class Shop : MonoBehaviour
{
    public ChestLoot chestLoot;
}
