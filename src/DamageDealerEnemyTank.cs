/*
 * Drives a tank that closes on the target and fires three bullets plus a random shotgun spread.
 * MainState loops forever: LookAroundForHero sets sight by range and a raycast; with sight the
 * tank stands and fires whenever reloaded and aimed within 10 degrees, and without it the tank
 * repaths near the target. Update turns the turret toward the heading. Disorient swaps MainState
 * for random movement and shooting, and restarts it afterwards.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class DamageDealerEnemyTank : EnemyTank {

	public BaseBullet shotgunBulletPrefab;

	Vector3 headingToPlayer;
	float sqrAttackRadius;
	/// <summary>
	/// Shared by MainState and RandomDisorientShooting, so a reload carries across.
	/// </summary>
	float nextShootTime; 
	bool isVisualContactWithPlayer;

	void Start() {
		base.Start();

		sqrAttackRadius = Mathf.Pow(attackRadius, 2);

		StartCoroutine(MainState());
	}
	
	void Update() {
		if (isSilinced || isDisoriented) {
			return;
		}

		headingToPlayer = GameManager.instance.enemyTarget.transform.position - transform.position;
		// Tracks at turretRotationSpeed with sight, otherwise at a fixed 90 degrees per second.
		if (isVisualContactWithPlayer) {
			turret.rotation = Quaternion.RotateTowards(turret.rotation,
													   Quaternion.LookRotation(headingToPlayer),
													   Time.deltaTime * turretRotationSpeed);
		} else {
			turret.rotation = Quaternion.RotateTowards(turret.rotation,
													   Quaternion.LookRotation(headingToPlayer),
													   Time.deltaTime * 90f);
		}
	}


	IEnumerator MainState() {
		yield return new WaitForFixedUpdate();
		while (true) {
			LookAroundForHero();

			if (isVisualContactWithPlayer) {
				if (agent.hasPath) {
					agent.ResetPath();
				}
				// Once sight is gained, the path is cleared and the tank stands still, firing,
				// until sight is lost.
				while (isVisualContactWithPlayer) { // движение и стрельба
					yield return new WaitForFixedUpdate();

					if (!isSilinced && Time.time > nextShootTime) {
						float angle = Vector3.Angle(headingToPlayer, spawnerBulletTransform.forward);

						if (angle < 10f) {
							nextShootTime = Time.time + reloadDuration;
							Shoot();
						}
					}

					LookAroundForHero();
				}

			} else if (!isRooted) {	//выцеливает, если не может стрелять
				// Picks a point within 3 units of the target and waits the travel time, clamped to
				// 0.1 to 2 s.
				agent.SetDestination(GameManager.instance.enemyTarget.transform.position + Random.onUnitSphere * 3f);
				yield return new WaitForSeconds(Mathf.Clamp(agent.remainingDistance / agent.speed, 0.1f, 2f));
			} else {
				yield return new WaitForFixedUpdate();
			}
		}
	}

	void LookAroundForHero() {
		Vector2 playerPosXZ = new Vector2(GameManager.instance.enemyTarget.transform.position.x, GameManager.instance.enemyTarget.transform.position.z);

		headingToPlayer = new Vector3(playerPosXZ.x, 1f, playerPosXZ.y) - transform.position;

		float sqrDistance = headingToPlayer.sqrMagnitude;
		isVisualContactWithPlayer = false;

		RaycastHit hit;

		// Sight needs range and a first raycast hit tagged Hero.
		if (sqrDistance < sqrAttackRadius && Physics.Raycast(transform.position, headingToPlayer, out hit, attackRadius, GameManager.maskEnemyAimRaycast)) {
			if (hit.collider.tag == "Hero") {
				isVisualContactWithPlayer = true;
			}
		}
	}

	void Shoot() {


		Vector3 spawnBulletPosition = new Vector3(spawnerBulletTransform.position.x, 1f, spawnerBulletTransform.position.z);
		Quaternion spawnerBulletRotation = spawnerBulletTransform.rotation;

		// The sound plays unless the SoundManager's source is muted.
		if (!SoundManager.instance._sound.mute) {
			soundSource.PlayOneShot(shootSound,  soundVolume);
		}

		// Disoriented shots keep the spawner's rotation; otherwise they lead by half a second of
		// velocity with a -7 to 7 degree spread.
		if (!isDisoriented) {
			spawnerBulletRotation = Quaternion.LookRotation(GameManager.instance.enemyTarget.rigidBody.position + GameManager.instance.enemyTarget.realVelocity / 2f - transform.position) * Quaternion.Euler(0, Random.Range(-7, 8), 0);
		}

		for (int i = -1; i < 2; i++) {
			BaseBullet spBullet;
			if (i == 0) {
				// Main bullets sit 0.3 units apart: one ahead, two to the sides turned by 1
				// degree.
				spBullet = Instantiate(bulletPrefab, spawnBulletPosition + spawnerBulletRotation * Vector3.forward * 0.3f, spawnerBulletRotation);
			} else {
				spBullet = Instantiate(bulletPrefab, spawnBulletPosition + spawnerBulletRotation * Vector3.right * 0.3f * i, spawnerBulletRotation * Quaternion.Euler(0, i, 0));
			}
			spBullet.damage = (int)(spBullet.damage * damageMultiplier);
		}

		// The count is drawn once: 10 to 19 pellets, since the integer Range excludes 20.
		for (int i = 0, count = UnityEngine.Random.Range(10, 20); i < count; i++) {
			float randomAngle = Random.Range(-7, 8);
			BaseBullet shotgunBullet = Instantiate(shotgunBulletPrefab, spawnBulletPosition, spawnerBulletRotation * Quaternion.Euler(0, randomAngle, 0));
			// A pellet 6 degrees off loses 4 speed from the clamp and varies by up to 1.2.
			shotgunBullet.startSpeed = bulletPrefab.startSpeed - Mathf.Abs(Mathf.Clamp(randomAngle, -4, 4)) + Random.Range(-0.2f, 0.2f) * Mathf.Abs(randomAngle);
			shotgunBullet.damage = (int)(shotgunBullet.damage * damageMultiplier);
		}

		shootFX.Play();

	}


	public override void Disorient() {
		if (isDisoriented) {
			// Cancels MainState so the disorient coroutines alone drive the tank until the next
			// call restarts it.
			StopAllCoroutines();
			if (agent.hasPath) {
				agent.ResetPath();
			}
			StartCoroutine(RandomDisorientMovement());
			StartCoroutine (RandomDisorientShooting());
		} else {
			StartCoroutine(MainState());
		}
	}


	IEnumerator RandomDisorientShooting() {
		while (isDisoriented) {
			if (!isSilinced) {
				if (Time.time > nextShootTime) {
					nextShootTime = Time.time + reloadDuration;
					Shoot();
					yield return new WaitForSeconds(reloadDuration);
				} else {
					// Sleeps exactly the remaining reload.
					yield return new WaitForSeconds(nextShootTime - Time.time);
				}
			} else {
				yield return new WaitForFixedUpdate();
			}
		}

	}
}
