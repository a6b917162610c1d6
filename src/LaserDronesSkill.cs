/*
 * Plays the skill sound, then spawns a copy of the squadron prefab and hands it the configured
 * despawn time.
 */
using UnityEngine;
using Tanks.Complete;


public class LaserDronesSkill : BaseSkill
{

    public float timeDuration;
	public LaserDroneSquadron scriptPrefab;


	public override void SkillMain(Vector3 vec)
	{
		SoundManager.instance.PlaySound (skillSound, soundVolume);

		LaserDroneSquadron laserDrones = Instantiate (scriptPrefab);
		laserDrones.despawnTime = timeDuration;
	}


}
