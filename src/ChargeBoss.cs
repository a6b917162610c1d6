/*
 * Runs a boss tank through three coroutines started together. MainState chases the target and
 * fires a spread, Charge performs telegraphed dash sequences that drop mines, and Artillery
 * periodically drives to the world origin for a barrage. They coordinate through shared flags:
 * inCharge and artillerySkill stop MainState from setting destinations and keep the two skills
 * from overlapping, and isVisualContactWithPlayer, written by LookAroundForHero, gates both firing
 * and charging. Update turns the turret unless a charge is under way, and Disorient swaps all
 * three for random movement and shooting, then restarts them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;


public class ChargeBoss : EnemyTank {

	public BaseBullet shotgunBulletPrefab;

	Vector3 headingToPlayer;
	float sqrAttackRadius;
	/// <summary>
	/// Shared by MainState and RandomDisorientShooting, so the reload carries over between them.
	/// </summary>
	float nextShootTime;
	bool isVisualContactWithPlayer;

	[SerializeField]
	public PowerChargeSkill chargeSkill;
	[SerializeField]
	MineSkill minesSkill;
	/// <summary>
	/// Counts down in SkillCooldown; a charge may start only once it is below zero.
	/// </summary>
	float chargeCooldown;
	/// <summary>
	/// True for a whole charge sequence, from the first telegraph to the last mine.
	/// </summary>
	bool inCharge;
	[SerializeField]
	int chargeInRowCount;
	/// <summary>
	/// Mines dropped in the current sequence; Charge waits for it to pass each dash index.
	/// </summary>
	int chargesDone;

	[SerializeField]
	ArtilleryStrike artBullet;
	[SerializeField]
	float artilleryCooldown;
	/// <summary>
	/// True for the whole barrage, including the drive to the origin.
	/// </summary>
	bool artillerySkill;
	/// <summary>
	/// Agent stopping distance captured in Start, restored after the barrage sets it to zero.
	/// </summary>
	float stopDistance;
	void Start() {
		base.Start();

		sqrAttackRadius = Mathf.Pow(attackRadius, 2);
		stopDistance = agent.stoppingDistance;

		StartCoroutine(MainState());

		StartCoroutine(Charge());
		StartCoroutine(Artillery());

	}

	void Update() {
		if (isSilinced || isDisoriented) {
			return;
		}

		headingToPlayer = GameManager.instance.enemyTarget.transform.position - transform.position;

		// During a charge the turret is locked to the hull. Otherwise it tracks the target at
		// turretRotationSpeed with contact and at 90 degrees per second without.
		if (!inCharge) {
			if (isVisualContactWithPlayer) {
				turret.rotation = Quaternion.RotateTowards(turret.rotation,
															   Quaternion.LookRotation(headingToPlayer),
															   Time.deltaTime * turretRotationSpeed);
			} else {
				turret.rotation = Quaternion.RotateTowards(turret.rotation,
														   Quaternion.LookRotation(headingToPlayer),
														   Time.deltaTime * 90f);
			}
		} else {
			turret.localRotation = Quaternion.identity;
		}
	}

	

	IEnumerator MainState() {
		// Waits one physics step before the first sight check.
		yield return new WaitForFixedUpdate();
		while (true) {
			LookAroundForHero();

			if (isVisualContactWithPlayer && !inCharge) {
				if (agent.hasPath) {
					agent.ResetPath();
				}
				// Runs once per physics step while contact lasts. It chases unless a skill holds
				// the agent, and fires when reloaded with the barrel within 10 degrees of the
				// heading.
				while (isVisualContactWithPlayer) { // движение и стрельба
					yield return new WaitForFixedUpdate();
					if (!inCharge && !artillerySkill) {
						agent.SetDestination(GameManager.instance.enemyTarget.transform.position);
					}


					if (!isSilinced && Time.time > nextShootTime) {
						float angle = Vector3.Angle(headingToPlayer, spawnerBulletTransform.forward);

						if (angle < 10f) {
							nextShootTime = Time.time + reloadDuration;
							Shoot();
						}
					}

					LookAroundForHero();
				}

			} else if (!isRooted) {//выцеливает, если не может стрелять
				if (!inCharge && !artillerySkill) {
					// Without contact, it drives to a point within 3 units of the target and waits
					// the estimated travel time: 20 units at speed 5 gives 4 s, clamped to 2.
					agent.SetDestination(GameManager.instance.enemyTarget.transform.position + Random.onUnitSphere * 3f);
				}
				yield return new WaitForSeconds(Mathf.Clamp(agent.remainingDistance / agent.speed, 0.1f, 2f));
			} else {
				yield return new WaitForFixedUpdate();
			}
		}
	}

	/// <summary>
	/// Contact needs the target's ground position at height 1 to be within attackRadius, and the
	/// first collider hit in the aim mask to be tagged Hero; any other hit blocks sight.
	/// </summary>
	void LookAroundForHero() {
		Vector2 playerPosXZ = new Vector2(GameManager.instance.enemyTarget.transform.position.x, GameManager.instance.enemyTarget.transform.position.z);

		headingToPlayer = new Vector3(playerPosXZ.x, 1f, playerPosXZ.y) - transform.position;

		float sqrDistance = headingToPlayer.sqrMagnitude;
		isVisualContactWithPlayer = false;

		RaycastHit hit;

		if (sqrDistance < sqrAttackRadius && Physics.Raycast(transform.position, headingToPlayer, out hit, attackRadius, GameManager.maskEnemyAimRaycast)) {
			if (hit.collider.tag == "Hero") {
				isVisualContactWithPlayer = true;
			}
		}
	}

	/// <summary>
	/// Fires three main bullets and three shotgun pellets; does nothing while charging.
	/// </summary>
	void Shoot() {
		if (inCharge) {
			return;
		}


		Vector3 spawnBulletPosition = new Vector3(spawnerBulletTransform.position.x, 1f, spawnerBulletTransform.position.z);
		Quaternion spawnerBulletRotation = spawnerBulletTransform.rotation;

		if (!isDisoriented) {
			// Leads the target by half a second of velocity plus a random -7 to 7 degree spread;
			// the integer Range excludes its upper bound 8.
			spawnerBulletRotation = Quaternion.LookRotation(GameManager.instance.enemyTarget.rigidBody.position + GameManager.instance.enemyTarget.realVelocity / 2f - transform.position) * Quaternion.Euler(0, Random.Range(-7, 8), 0);
		}

		// For i = -1, 0, 1, the centre bullet starts 0.8 units ahead and the side ones start 0.8
		// units left and right, turned by i degrees.
		for (int i = -1; i < 2; i++) {
			BaseBullet spBullet;
			if (i == 0) {
				spBullet = Instantiate(bulletPrefab, spawnBulletPosition + spawnerBulletRotation * Vector3.forward * 0.8f, spawnerBulletRotation);
			} else {
				spBullet = Instantiate(bulletPrefab, spawnBulletPosition + spawnerBulletRotation * Vector3.right * 0.8f * i, spawnerBulletRotation * Quaternion.Euler(0, i, 0));
			}
			spBullet.damage = (int)(spBullet.damage * damageMultiplier);
		}

		// Range with equal bounds returns 3, so three pellets are fired.
		for (int i = 0; i < UnityEngine.Random.Range(3, 3); i++) {
			float randomAngle = Random.Range(-7, 8);
			BaseBullet shotgunBullet = Instantiate(shotgunBulletPrefab, spawnBulletPosition, spawnerBulletRotation * Quaternion.Euler(0, randomAngle, 0));
			// Pellet speed starts from the main bullet prefab: a pellet at angle 6 loses 4 from
			// the clamp and gains a random -1.2 to 1.2.
			shotgunBullet.startSpeed = bulletPrefab.startSpeed - Mathf.Abs(Mathf.Clamp(randomAngle, -4, 4)) + Random.Range(-0.2f, 0.2f) * Mathf.Abs(randomAngle) ;
			shotgunBullet.damage = (int)(shotgunBullet.damage * damageMultiplier);

		}

		shootFX.Play();

	}


	public override void Disorient() {
		if (isDisoriented) {
			// Ends all three states at once, even mid-telegraph or mid-volley.
			StopAllCoroutines();
			// A charge telegraph or a barrage cut short leaves the agent stopped, the telegraph
			// shown and the barrage's zero stopping distance.
			inCharge = false;
			artillerySkill = false;
			agent.stoppingDistance = stopDistance;
			chargeSkill.enemyTelegraphSprite.SetActive(false);
			if (!isRooted) {
				ContinueMovement();
			}
			if (agent.hasPath) {
				agent.ResetPath();
			}
			StartCoroutine(RandomDisorientMovement());
			StartCoroutine(RandomDisorientShooting());
		} else {
			// StopAllCoroutines ended all three states, so all three restart.
			StartCoroutine(MainState());
			StartCoroutine(Charge());
			StartCoroutine(Artillery());
		}
	}


	/// <summary>
	/// Fires whenever the reload allows while disoriented, and Shoot then keeps the spawner's
	/// current rotation instead of aiming. While silenced, it polls each physics step.
	/// </summary>
	IEnumerator RandomDisorientShooting() {
		while (isDisoriented) {
			if (!isSilinced) {
				if (Time.time > nextShootTime) {
					nextShootTime = Time.time + reloadDuration;
					Shoot();
					yield return new WaitForSeconds(reloadDuration);
				} else {
					// Sleeps exactly the remaining reload instead of polling.
					yield return new WaitForSeconds(nextShootTime - Time.time);
				}
			} else {
				yield return new WaitForFixedUpdate();
			}
		}

	}

	/// <summary>
	/// Starting SkillCooldown first means the first charge also waits a full cooldown.
	/// </summary>
	IEnumerator Charge() {
		inCharge = false;
		StartCoroutine(SkillCooldown());
		while (true) {
			// Distance is measured to GameManager.instance.hero, while sight is checked against
			// enemyTarget.
			float distance = Vector3.Distance(gameObject.transform.position, GameManager.instance.hero.transform.position);
			if (distance <= chargeSkill.chargeDistance && chargeCooldown < 0 && isVisualContactWithPlayer && !artillerySkill) {
				chargesDone = 0;
				inCharge = true;

				Debug.Log("Boss Skill Activated(Charge)");

				StopMovement();

				for (int i = 0; i < chargeInRowCount; i++) {
					// Each dash is telegraphed for 1 s, counted in fixedDeltaTime once per physics
					// step: 50 steps at 0.02.
					float telegraphTimer = 1f;
					chargeSkill.enemyTelegraphSprite.SetActive(true);

					while (telegraphTimer > 0) {
						telegraphTimer -= Time.fixedDeltaTime;
						// During the telegraph, the hull turns from the turret's rotation toward
						// the last heading.
						transform.rotation = Quaternion.RotateTowards(turret.rotation,
											 Quaternion.LookRotation(headingToPlayer),
											 Time.deltaTime * turretRotationSpeed);		

						yield return new WaitForFixedUpdate();
					}
					// The dash direction points at the telegraph sprite.
					chargeSkill.SkillMain(chargeSkill.enemyTelegraphSprite.transform.position - transform.position);
					StartCoroutine(this.Mine());
					// Waits until Mine counts this dash's mine, so the next telegraph cannot start
					// before the previous dash has dropped it.
					while (true) {
						yield return new WaitForFixedUpdate();
						if (chargesDone > i) {
							break;
						}
					}
				}

				ContinueMovement();
				inCharge = false;

				StartCoroutine(SkillCooldown());
			}
			yield return null;

		}
	}






	// 2 -ой скилл арта

	IEnumerator Artillery() {
		float time = artilleryCooldown;
		while (true) {
			// The countdown pauses while a barrage is pending; once it is below zero and no charge
			// is running, the inner loop takes over.
			time -= Time.deltaTime;
			while (time < 0 && !inCharge) {
				artillerySkill = true;
				// A stopping distance of 0 lets the agent get within 0.1 units of the origin,
				// which the barrage requires.
				agent.stoppingDistance = 0;
				agent.SetDestination(Vector3.zero);
				if (Vector3.Distance(transform.position, Vector3.zero) <= 0.1f) {
					StopMovement();
					// 30 shells, 0.3 s apart, give about 9 s of firing.
					for (int i = 0; i < 30; i++) {
						ArtilleryShoot();
						yield return new WaitForSeconds(0.3f);
					}
					time = artilleryCooldown;
					artillerySkill = false;
					ContinueMovement();
					agent.stoppingDistance = stopDistance;
				}
				yield return null;

			}
			yield return null;
		}
	}

	void ArtilleryShoot() {
		// The lead is the target's velocity times 0.5 to 1.2, that is half a second to 1.2 s of
		// travel.
		Vector3 whereWeHit = GameManager.instance.enemyTarget.rigidBody.position + GameManager.instance.enemyTarget.realVelocity * Random.Range(0.5f, 1.2f);
		RaycastHit hit;
		Vector3 leadDirection = whereWeHit - GameManager.instance.enemyTarget.transform.position;

		NavMeshHit navMeshHit;

		if (Physics.Raycast(GameManager.instance.enemyTarget.transform.position, leadDirection, out hit, leadDirection.magnitude + 2f, GameManager.maskAutoAimRaycast)) {
			if (NavMesh.SamplePosition(hit.point, out navMeshHit, 4f, agent.areaMask)) {
				whereWeHit = navMeshHit.position;
			}
		}

		// The integer Range gives a scatter radius of 1 to 9 units.
		Vector2 scatter = Random.insideUnitCircle * Random.Range(1, 10);

		BaseBullet spBullet = Instantiate(artBullet, new Vector3(whereWeHit.x + scatter.x, 0f, whereWeHit.z + scatter.y), Quaternion.LookRotation(headingToPlayer));

		// Damage is read from the artBullet prefab rather than the spawned copy, so it is always
		// the base value times the multiplier.
		spBullet.damage = (int)(artBullet.damage * damageMultiplier);
	}

	IEnumerator SkillCooldown() {
		// Each call restarts the countdown at the skill's full cooldown, then ticks it down each
		// frame until it reaches zero or less.
		chargeCooldown = chargeSkill.cooldown;

		while (true) {
			if (chargeCooldown > 0) {
				chargeCooldown -= Time.deltaTime;
				yield return null;
			} else {
				yield break;
			}
		}
	}

	IEnumerator Mine() {
		while (true) {
			// Polls each frame until the charge skill raises dropMines, then drops mines once,
			// clears the flag so the next dash needs a new signal, and counts the dash as done.
			if (chargeSkill.dropMines) {
				minesSkill.Activate(Vector2.zero);
				chargeSkill.dropMines = false;
				chargesDone++;
				break;
			}
			yield return null;
		}
	}
}
