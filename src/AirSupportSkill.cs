/*
 * Spawns an AirSupportManager at the caster, facing the aim direction, and passes it missileCount;
 * the manager fires the missiles.
 */
using UnityEngine;

public class AirSupportSkill : BaseSkill
{
    public int missileCount;
    public AirSupportManager airSupportSpawnerPrefab;
    
    public override void SkillMain(Vector3 direction)
    {
        AirSupportManager airSupport = Instantiate(airSupportSpawnerPrefab, transform.position, Quaternion.LookRotation(direction));
        // Set right after Instantiate, so the value is in place before the manager's Start reads
        // it.
        airSupport.missileCount = missileCount;
    }
} 
