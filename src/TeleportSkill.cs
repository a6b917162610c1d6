/*
 * Teleports the hero up to ten units along the cast direction, to the farthest navmesh point
 * found. It leaves effects at both ends and a stretched trail effect between them.
 */
using UnityEngine;

public class TeleportSkill : BaseSkill
{
	int teleportDistance = 10;

	public ParticleSystem teleportationPlaceFX;
	public ParticleSystem teleportationTrailFX;

	public override void SkillMain(Vector3 direction)
	{
		bool found = false;

		ParticleSystem fx;

		fx = Instantiate(teleportationPlaceFX, GameManager.instance.hero.rigidBody.position, teleportationPlaceFX.transform.rotation);
		Destroy(fx.gameObject, 1f);

		SoundManager.instance.PlaySound(skillSound, soundVolume);

		direction = direction.normalized * teleportDistance;


		Vector3 from = GameManager.instance.hero.rigidBody.position;
		Vector3 to = Vector3.zero;

		for (int i = 0; i < teleportDistance; i++)
		{
			UnityEngine.AI.NavMeshHit navMeshHit;
			// Tries distances 10, 9, down to 1 and keeps the first hit; i / teleportDistance is
			// integer division, so the search radius stays 2 for every attempt.
			if (UnityEngine.AI.NavMesh.SamplePosition(from + Vector3.ClampMagnitude(direction, teleportDistance - i), out navMeshHit, 2 - (i / teleportDistance), UnityEngine.AI.NavMesh.AllAreas))
			{
				to = navMeshHit.position;
				found = true;
				break;
			}
		}

		// If no navmesh point is found, the hero stays put, though the departure effect and sound
		// have already played.
		if (found == true)
		{
			TrailRenderer [] trailArray = GameManager.instance.hero.GetComponentsInChildren<TrailRenderer>();
			foreach (TrailRenderer t in trailArray)
			{
				// Each trail is cloned in place on the hero, while the original is detached and
				// left behind with autodestruct set.
				GameObject trailClone = Instantiate (t, t.transform.parent).gameObject;
				trailClone.name = t.name;
				t.transform.SetParent (null);
				t.autodestruct = true;
			}

			// The hero's height is forced to zero at the destination.
			GameManager.instance.hero.rigidBody.MovePosition (new Vector3 (to.x, 0f, to.z));

			foreach (TrailRenderer t in trailArray) {
				t.enabled = true;
			}

			fx = Instantiate(teleportationPlaceFX, to, teleportationPlaceFX.transform.rotation);
			Destroy(fx.gameObject, 1f);

			// The trail effect sits at the midpoint, and its z scale is half the jump length; a
			// 10-unit jump gives z scale 5.
			Vector3 positionDifference = (to - from) / 2f;
			Transform curTrailFX = Instantiate (teleportationTrailFX, from + positionDifference,
				Quaternion.LookRotation (direction)).transform;
			curTrailFX.localScale = new Vector3 (1, 1, positionDifference.magnitude);
			Destroy (curTrailFX.gameObject, 1f);
		}

		
	}


}
