/*
 * Lays a fan of mines behind whoever casts the skill. For the hero, "behind" is the reverse of its
 * rigidbody velocity; for an enemy, it is the reverse of its facing. Each mine point is spread at
 * 30-degree steps around that backward vector, snapped to nearby navmesh and flattened to height
 * zero. A mine that lands on another is nudged apart, and then each mine is spawned facing away
 * from the caster.
 */
using UnityEngine;

public class MineSkill : BaseSkill
{
	public Mine minePrefab;
	public int countMines = 3;
	float radius = 2.5f;


	public override void SkillMain (Vector3 vec)
	{
		// Hero use skill
		if (!isEnemy) {
			
			Vector3 oppositeVelocity = -(GameManager.instance.hero.rigidBody.velocity.normalized);
			// A hero at rest has zero velocity, whose normalized form is zero, so the backward
			// facing is used instead and the mines still fan out.
			if (oppositeVelocity == Vector3.zero) {
				oppositeVelocity = -GameManager.instance.hero.transform.forward;
			}

			Vector3 castPosition = GameManager.instance.hero.rigidBody.position;

			Vector3 [] minePositions = new Vector3[countMines];
			// Centre offset that makes the fan symmetric: with 3 mines it is 3/2*30-15 = 30,
			// giving angles -30, 0 and 30 degrees; with 2 mines it gives -15 and 15.
			float center = (countMines / 2f) * 30f - 15f;

			for (int i = 0; i < countMines; i++) {
				Vector3 pointToSpawn = castPosition + Quaternion.AngleAxis (30 * i - center, Vector3.up) * (oppositeVelocity * radius);
				UnityEngine.AI.NavMeshHit hit;
				// If no navmesh point lies within 3 units, the raw point is kept.
				if (UnityEngine.AI.NavMesh.SamplePosition (pointToSpawn, out hit, 3f, UnityEngine.AI.NavMesh.AllAreas)) {
					pointToSpawn = hit.position;
				}

				minePositions [i] = new Vector3 (pointToSpawn.x, 0, pointToSpawn.z);
			}

			SoundManager.instance.PlaySound (skillSound, soundVolume);

			for (int i = 0; i < countMines; i++) {
				for (int q = 0; q < countMines; q++) {
					if (i != q) {
						// Mines with squared distance under 0.1 (about 0.32 units apart) have mine
						// i shifted one unit back toward the caster plus a random jitter of up to
						// half a unit on x and z. Later comparisons in this loop use the shifted
						// position.
						if ((minePositions [i] - minePositions [q]).sqrMagnitude < 0.1f) {
							minePositions [i] += -oppositeVelocity + new Vector3 (Random.Range (-0.5f, 0.5f), 0f, Random.Range (-0.5f, 0.5f));
						}
					}
				}

				// Each mine looks from the cast point toward itself, so it faces outward from the
				// caster. It is spawned right after its own overlap check.
				Instantiate (minePrefab, minePositions [i], Quaternion.LookRotation (minePositions[i] - castPosition));
			}
		} else {
			// Enemy use skill
			Vector3 oppositeVelocity = -transform.forward;

			Vector3 castPosition = transform.position;

			Vector3 [] minePositions = new Vector3[countMines];
			float center = (countMines / 2f) * 30f - 15f;

			for (int i = 0; i < countMines; i++) {
				Vector3 pointToSpawn = castPosition + Quaternion.AngleAxis (30 * i - center, Vector3.up) * (oppositeVelocity * radius);
				UnityEngine.AI.NavMeshHit hit;
				if (UnityEngine.AI.NavMesh.SamplePosition (pointToSpawn, out hit, 3f, UnityEngine.AI.NavMesh.AllAreas)) {
					pointToSpawn = hit.position;
				}

				minePositions [i] = new Vector3 (pointToSpawn.x, 0, pointToSpawn.z);
			}

			SoundManager.instance.PlaySound (skillSound, soundVolume);

			for (int i = 0; i < countMines; i++) {
				for (int q = 0; q < countMines; q++) {
					if (i != q) {
						if ((minePositions [i] - minePositions [q]).sqrMagnitude < 0.1f) {
							minePositions [i] += -oppositeVelocity + new Vector3 (Random.Range (-0.5f, 0.5f), 0f, Random.Range (-0.5f, 0.5f));
						}
					}
				}

				Instantiate (minePrefab, minePositions [i], Quaternion.LookRotation (minePositions[i] - castPosition));
			}
		}
	}
}
