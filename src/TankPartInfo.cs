/*
 * A serializable record of one tank part's name, combat stats and prefab.
 */
using UnityEngine;

[System.Serializable]
public class TankPartInfo
{
    public string       name;
    public int          health;
    public int          armor;
    public float        damage;
    public float        reloadDuration;
    public float        moveSpeed;
    public GameObject   prefabObject;

    /// <summary>
    /// Starts a named part with every stat at zero and no prefab.
    /// </summary>
    public TankPartInfo(string name)
    {
        this.name           = name;
        this.health         = 0;
        this.armor          = 0;
        this.damage         = 0;
        this.reloadDuration = 0;
        this.moveSpeed      = 0;
        this.prefabObject   = null;
    }
}
