using UnityEngine;

/// <summary>
/// One way a wave can go: each enemy prefab appears at the spawn point of the same index
/// (wrapping round the spawn points).
/// </summary>
[System.Serializable]
public class WavePreset
{
    public EnemyTank[] enemies;
    public Transform[] spawnPoints;
}
