/*
 * Drives an artillery tank through two alternating coroutine states. PassiveState moves the tank
 * into a firing band around the target. DeployGun and, after gunDeploymentTime, GunDeployed then
 * start ActiveState, which fires artillery strikes until the target leaves the band; HideGun and
 * GunHided then hand control back to PassiveState. Because each state starts the next only through
 * an Invoke delay, only one of the two coroutines runs at a time. UpdateDistanceToPlayer writes
 * the shared distance flags and heading that both states and Update read, and Disorient cancels
 * the cycle and later restarts it from PassiveState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;


public class ArtemisTankEnemy : EnemyTank
{
	[Header("Artillry Settings")]
	public float gunDeploymentTime;
	/// <summary>
	/// Inner edge of the firing band; a target closer than this makes the tank flee instead of
	/// shooting.
	/// </summary>
	public float minAttackRaduis;
	/// <summary>
	/// Agent speed used while fleeing; PassiveState restores the speed captured in Start each time
	/// it begins.
	/// </summary>
	public float runawaySpeed;


	public Animator animator;
	/// <summary>
	/// Update turns exactly two wheels, so the array needs at least two entries.
	/// </summary>
	public Transform[] wheels = new Transform[2];
	public Transform gunCarriage;
	public Transform shellContainer;
	/// <summary>
	/// Spent casing ejected on each shot, separate from the strike spawned from bulletPrefab.
	/// </summary>
	public Rigidbody shellPrefab;

	/// <summary>
	/// Squared radii let distance checks use sqrMagnitude without a square root; sqrAttackRadius is
	/// scaled while the gun is deployed.
	/// </summary>
	private float sqrAttackRadius;
	private float sqrMinAttackRadius;

	//провести выстрел и приземлить его 
	private float telegraphTiming;


	/// <summary>
	/// Agent speed captured in Start; agent.speed returns to it only when PassiveState begins,
	/// undoing RunAway and TakeUpPositionRotate.
	/// </summary>
	private float rideSpeed;
	/// <summary>
	/// True only between GunDeployed and HideGun; it gates firing in ActiveState and the carriage
	/// aiming in Update.
	/// </summary>
	private bool isGunDeployed;
	//seemed to be common flags for state machine
	private bool isPlayerInAttackRadius;
	private bool isPlayerTooClose;
	private bool isPlayerInWaitingDistance;
	private bool isPlayerTooFarAway;
	/// <summary>
	/// Recomputed only while the target is inside the firing band, where it means more than 120
	/// degrees off the hull's forward axis; outside the band it keeps its last value.
	/// </summary>
	private bool isPlayerInBlindZone;

	private bool isEngineEnabled;

	/// <summary>
	/// Full vector from tank to target, refreshed only by UpdateDistanceToPlayer, so the carriage
	/// aims at the last measured heading rather than the live position.
	/// </summary>
	Vector3 headingToPlayer;

	void Start() {
		base.Start();

		// Starts at the hidden-gun size; DeployGun enlarges it later.
		sqrAttackRadius = Mathf.Pow(attackRadius, 2);
		sqrMinAttackRadius = Mathf.Pow(minAttackRaduis, 2);

		// The lead time in ArtilleryShoot matches the strike's own delay, so bulletPrefab must
		// carry an ArtilleryStrike component.
		telegraphTiming = bulletPrefab.GetComponent<ArtilleryStrike>().telegraphTiming;

		rideSpeed = agent.speed;

		// Update turns the hull itself, facing along or against the velocity, so the agent must
		// not rotate it.
		agent.updateRotation = false;

		// Until InitialActivation fires, the tank drives toward the world origin.
		agent.SetDestination(Vector3.zero);

		// The integer overload excludes 5, so the first PassiveState starts after 3 or 4 seconds.
		Invoke("InitialActivation", Random.Range(3, 5));
	}

	void Update() {
	
		if (!isRooted && !agent.isStopped && agent.hasPath && agent.velocity != Vector3.zero) {
			// A positive dot means the tank moves forward and the hull faces the velocity;
			// otherwise it is reversing and the hull faces away from it.
			float dot = Vector3.Dot(transform.forward, agent.velocity.normalized);
			if (dot > 0) {
				// Turn rate falls with speed because Lerp clamps its factor: at speed 5 (squared
				// 25) it is 180 × 0.825 = 148.5 degrees per second, and at speed 10 or more it is
				// 54.
				transform.rotation = Quaternion.RotateTowards(transform.rotation,
															  Quaternion.LookRotation(agent.velocity),
															  Time.deltaTime * 180 * Mathf.Lerp(1f, 0.3f, agent.velocity.sqrMagnitude / 100f));
			} else {
				transform.rotation = Quaternion.RotateTowards(transform.rotation,
															  Quaternion.LookRotation(-agent.velocity),
															  Time.deltaTime * 180 * Mathf.Lerp(1f, 0.3f, agent.velocity.sqrMagnitude / 100f));
			}

			for (int i = 0; i < 2; i++) {
				// Multiplying by dot flips the wheel direction when reversing.
				wheels[i].rotation = Quaternion.LookRotation(agent.velocity * dot);
			}
		}

		
		if (!isSilinced) {
			if (isGunDeployed) {
				// While deployed, the carriage turns 1 degree per frame toward the last heading;
				// once hidden, it returns to the hull at 2 degrees per frame.
				gunCarriage.rotation = Quaternion.RotateTowards(gunCarriage.rotation,
																Quaternion.LookRotation(headingToPlayer),
																1f);
			} else if (gunCarriage.rotation != transform.rotation) {
				gunCarriage.rotation = Quaternion.RotateTowards(gunCarriage.rotation, transform.rotation, 2f);
			}
		}

		
	}

	void FixedUpdate() {
		
	}


	/// <summary>
	/// Loops every 0.5 s until the target is inside the firing band and out of the blind zone, then
	/// stops the agent and deploys the gun. While rooted the flags are not refreshed, so the loop
	/// only waits.
	/// </summary>
	IEnumerator PassiveState() {
		agent.speed = rideSpeed;
		while (!isPlayerInAttackRadius || isPlayerInBlindZone) {//если не можем стрелять или в слепой зоне

			if (!isRooted) {
				UpdateDistanceToPlayer();

				// Too far is checked before too close. The blind-zone branch is reached only
				// inside the band, because outside it one of the first two flags is always true.
				if (isPlayerTooFarAway) {
					GetCloserToPlayer();
				} else if (isPlayerTooClose) {
					RunAway();

					// Lets the flight play out: 12 units left at speed 6 waits 2 s, clamped to 0.5
					// to 3 s, before the usual 0.5 s.
					yield return new WaitForSeconds(Mathf.Clamp(agent.remainingDistance / agent.speed, 0.5f, 3f));
				} else if (isPlayerInBlindZone) {
					TakeUpPositionRotate();
				}
			}

			yield return new WaitForSeconds(0.5f);
		}
		// Clears the path so the tank stays put while the gun deploys and fires.
		agent.ResetPath();

		DeployGun();
	}

	/// <summary>
	/// Each pass does one of four things. While the target is in the band, it fires once per reload
	/// with ±0.1 s jitter. While the target is just outside, it grants about 5 s of 0.1 s ticks.
	/// While silenced, it holds. Otherwise it hides the gun and ends.
	/// </summary>
	IEnumerator ActiveState() {
		float waitTime = 0f;
		while (true) {
			UpdateDistanceToPlayer();
			if (isPlayerInAttackRadius && !isPlayerInBlindZone ){
				waitTime = 0f;
				if (isGunDeployed) {
					Shoot();
				}
				yield return new WaitForSeconds(reloadDuration + Random.Range(-0.1f, 0.1f));
			} else if (isPlayerInWaitingDistance && waitTime < 5f && !isPlayerInBlindZone) {
				waitTime += 0.1f;
				yield return new WaitForSeconds(0.1f);
			
			} else if (isSilinced) {
				yield return new WaitForSeconds(0.1f);
			} else {
				// All three outcomes hide the gun and end the coroutine; HideGun restarts
				// PassiveState after gunDeploymentTime.
				if (isPlayerTooClose || isPlayerTooFarAway || waitTime >= 5f) {
					HideGun();
					yield break;
				} else if (isPlayerInBlindZone) {
					HideGun();
					yield break;
				} else {
					UpdateDistanceToPlayer();
					HideGun();
					yield break;
				}
			}
		}
	}


	/// <summary>
	/// Public entry that fires one artillery strike with sound, animation, muzzle effect and an
	/// ejected casing; it does nothing while silenced or once the hero is dead.
	/// </summary>
	public void Shoot() {
		if (isSilinced) {
			return;
		}
		if (!GameManager.isHeroAlive) {
			return;
		}

		soundSource.PlayOneShot(shootSound, soundVolume);
		

		ArtilleryShoot();

		animator.SetTrigger("shoot");

		shootFX.Play();

		// The casing gets a random spin and an upward kick of 3 units per second, and is removed
		// after 60 s.
		Rigidbody shell = Instantiate(shellPrefab, shellContainer.position, Random.rotation);
		shell.AddForce(shellContainer.up * 3f, ForceMode.VelocityChange);
		Destroy(shell.gameObject, 60f);

	}

	void ArtilleryShoot() {
		// Predicts where the target will be after the strike's delay, scaled by a random 0.5 to
		// 1.2 so a moving target cannot rely on one fixed lead.
		Vector3 whereWeHit = GameManager.instance.enemyTarget.rigidBody.position + GameManager.instance.enemyTarget.realVelocity * telegraphTiming * Random.Range(0.5f, 1.2f);
		RaycastHit hit;
		Vector3 leadDirection = whereWeHit - GameManager.instance.enemyTarget.transform.position;

		NavMeshHit navMeshHit;

		// A cast from the target toward the predicted point, 2 units longer, finds a wall in the
		// way; the aim then moves to the NavMesh within 4 units of the hit, so the strike does not
		// land behind the wall.
		if (Physics.Raycast(GameManager.instance.enemyTarget.transform.position, leadDirection, out hit, leadDirection.magnitude + 2f, GameManager.maskAutoAimRaycast)) {
			if (NavMesh.SamplePosition(hit.point, out navMeshHit, 4f, agent.areaMask)) {
				whereWeHit = navMeshHit.position;
			}
		}

		// The integer Range gives a radius of 1, 2 or 3, so the strike lands up to 3 units from
		// the aim point.
		Vector2 scatter = Random.insideUnitCircle * Random.Range(1, 4);

		// Strikes are placed at height 0 and faced along the last heading to the target.
		BaseBullet spBullet = Instantiate(bulletPrefab, new Vector3(whereWeHit.x + scatter.x, 0f, whereWeHit.z + scatter.y), Quaternion.LookRotation(headingToPlayer));
		
		// Damage is truncated: 10 × 1.25 = 12.5 gives 12.
		spBullet.damage = (int)(spBullet.damage * damageMultiplier);
	}

	/// <summary>
	/// Sorts the squared distance into firing band, too close, waiting and too far; the waiting
	/// band adds 400 to the squared radius rather than 20 to the radius.
	/// </summary>
	void UpdateDistanceToPlayer() {
		headingToPlayer = GameManager.instance.enemyTarget.transform.position - transform.position;

		float sqrDistance = headingToPlayer.sqrMagnitude;
		// Uses the current sqrAttackRadius, which is 1.6 times larger while deployed: attack
		// radius 30 gives 900 hidden and 1440 (about 37.9 units) deployed.
		isPlayerInAttackRadius = sqrDistance <= sqrAttackRadius && sqrDistance >= sqrMinAttackRadius;

		if (isPlayerInAttackRadius) {
			isPlayerTooClose = isPlayerInWaitingDistance = isPlayerTooFarAway = false;

			float angleToPlayer = Vector3.Angle(transform.forward, headingToPlayer);
			if (angleToPlayer > 120f) {
				isPlayerInBlindZone = true;
			} else {
				isPlayerInBlindZone = false;
			}

		} else {
			isPlayerTooClose = sqrDistance < sqrMinAttackRadius;

			// With a squared radius of 900, the waiting band reaches 1300, about 36.1 units;
			// beyond the band, waiting and too-far can both be true.
			isPlayerInWaitingDistance = sqrDistance > sqrAttackRadius && sqrDistance < sqrAttackRadius + 20 * 20;
			isPlayerTooFarAway = sqrDistance >= sqrAttackRadius;

		}

	}

	void GetCloserToPlayer() {
		agent.SetDestination(GameManager.instance.enemyTarget.transform.position);
	}

	void RunAway() {
		agent.speed = runawaySpeed;

		Vector3 result;

		if (RunAwayFromPlayer(30f, out result)) {
			agent.SetDestination(result);
		} else {
			agent.SetDestination(EmergencyRun());
		}
	}

	bool RunAwayFromPlayer(float range, out Vector3 result) {
		// Aims at a point range units from the tank, directly away from the target; the heading is
		// normalized in 3D, so a height difference shortens the horizontal flee.
		Vector3 fleeVector = transform.position - (GameManager.instance.enemyTarget.transform.position - transform.position).normalized * range;

		for (int i = 0; i < 5; i++) { 
			NavMeshHit hit;
			// Search radii grow 0, 4, 8, 12, 16 around the flee point, and the first hit wins.
			if (NavMesh.SamplePosition(fleeVector, out hit, i * 4, agent.areaMask)) {
				result = hit.position;
				return true;
			}
		}

		// RunAway then falls back to EmergencyRun.
		result = Vector3.zero;
		return false;
	}

	/// <summary>
	/// Moves 2 units toward the side the target is on, at speed 3; since Update turns the hull to
	/// face its motion, this rotates the tank toward the target. Mathf.Sign gives 1 for zero.
	/// </summary>
	void TakeUpPositionRotate() {
		agent.speed = 3f;
		
		float sideToPlayer = Vector3.Dot(transform.right, GameManager.instance.enemyTarget.transform.position - transform.position);
		
		agent.SetDestination(transform.position + transform.right * 2f * Mathf.Sign(sideToPlayer));
	}

	Vector3 EmergencyRun() {
		// Tries 30 random points up to 30 units away at the tank's height; falls back to
		// Vector3.zero if none lands on the NavMesh.
		for (int i = 0; i < 30; i++) {
			Vector3 randomPoint = transform.position + Random.onUnitSphere * 30f;
			randomPoint.y = transform.position.y;

			NavMeshHit hit;
			if (NavMesh.SamplePosition(randomPoint, out hit, 1f, agent.areaMask)) {
				return hit.position;
				
			}
		}
		return Vector3.zero;
	}

	void DeployGun() {
		// Squared range grows 1.6 times; HideGun's 0.625 is its inverse, since 1.6 × 0.625 = 1.
		sqrAttackRadius *= 1.6f;
	
		animator.SetTrigger("deployGun");

		// isGunDeployed stays false until the animation time has passed, so ActiveState only
		// starts then.
		Invoke("GunDeployed", gunDeploymentTime);
	}

	void GunDeployed() {
		isGunDeployed = true;
		StartCoroutine(ActiveState());
	}

	void HideGun() {
		sqrAttackRadius *= 0.625f;
		
		isGunDeployed = false;

		animator.SetTrigger("hideGun");
		Invoke("GunHided", gunDeploymentTime);
	}

	void GunHided() {
		StartCoroutine(PassiveState());
	}


	void InitialActivation() {
		StartCoroutine(PassiveState());
	}


	/// <summary>
	/// Called both on entering and on leaving disorientation; isDisoriented tells which.
	/// </summary>
	public override void Disorient() {
		if (isDisoriented) {
			// Stopping coroutines alone would let a pending Invoke restart a state during
			// disorientation, so all three delayed calls are cancelled too.
			StopAllCoroutines();
			if (IsInvoking("GunHided")) {
				CancelInvoke("GunHided");
			}
			if (IsInvoking("GunDeployed")) {
				CancelInvoke("GunDeployed");
			}
			if (IsInvoking("InitialActivation")) {
				CancelInvoke("InitialActivation");
			}

			if (isGunDeployed) {
				isGunDeployed = false;

				animator.SetTrigger("hideGun");
			}
			// The deployed range goes with the gun, also when GunDeployed was still pending.
			sqrAttackRadius = Mathf.Pow(attackRadius, 2);
			if (agent.hasPath) {
				agent.ResetPath();
			}
			StartCoroutine(RandomDisorientMovement());
		} else {
			// Leaving disorientation restarts from PassiveState, since the gun was already hidden
			// on entry; the distance flags are measured afresh, as they date from before it.
			UpdateDistanceToPlayer();
			InitialActivation();
		}
	}

	void OnDrawGizmos() {
		if (Application.isPlaying) {
			// Draws the agent's path as connected white lines in play mode only; a path with fewer
			// than two corners draws nothing.
			for (int i = 0; i < agent.path.corners.Length - 1; i++) {
				Debug.DrawLine(agent.path.corners[i], agent.path.corners[i + 1], Color.white);
			}
		}
	}
}
