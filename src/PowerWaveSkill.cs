/*
 * A hero skill sends out a wave ejector that slides forward for 0.75 s, pushing enemies back and
 * destroying enemy bullets. PowerWaveSkill spawns the ejector one unit ahead of the hero, facing
 * the cast direction, and hands it wall damage, push distance and stun duration. On each enemy it
 * first touches, the ejector freezes the AI and swaps its navmesh agent for a temporary pushed
 * rigidbody. A coroutine then watches that movement and treats a change of direction as a wall hit
 * that stuns and damages the tank. The capsule trigger grows from height 1 to 7 over the wave's
 * life.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class PowerWaveEjector : MonoBehaviour 
{
	public Transform fxContainer;
	public CapsuleCollider col;
	[HideInInspector]
	public int wallDamage;
	[HideInInspector] 
	public float pushDistance;
	[HideInInspector] 
	public float stunDuration;
	float pushTime;
	float waveDistance = 15f;
	float waveSpeed = 20f;
	float pushSpeed = 20f;
	float startTime;
	float fullLiveTime;


	public LayerMask obstaclesForEnemy;

	HashSet<Collider> affectedTanks = new HashSet<Collider> ();

	int enemyBulletsLayer;

    [SerializeField] AudioClip powerWaveSound;


    void Start() 
	{
        SoundManager.instance.PlaySound(powerWaveSound, 1f);

        // 15 / 20 gives a 0.75 s life, and Disable is invoked at that time.
        fullLiveTime = waveDistance / waveSpeed;
		startTime = Time.time;

		// The effect container is detached so it no longer follows the ejector, and it is removed
		// after one second.
		fxContainer.SetParent (null);
		Destroy (fxContainer.gameObject, 1f);

		// For example, pushDistance 10 at speed 20 gives a 0.5 s push.
		pushTime = pushDistance / pushSpeed;

		enemyBulletsLayer = LayerMask.NameToLayer ("EnemyBullets");

		GetComponent<Rigidbody> ().AddForce (transform.forward * waveSpeed, ForceMode.VelocityChange);
		Invoke ("Disable", fullLiveTime);
	}

	void FixedUpdate()
	{
		// Lerp clamps its factor, so the height stays at 7 once the wave's life has passed.
		col.height = Mathf.Lerp (1, 7, (Time.time - startTime) / fullLiveTime);
	}

	void OnTriggerEnter (Collider other) {
		// HashSet.Add returns false for a collider already seen, so each enemy is pushed only once
		// per wave.
		if (other.gameObject.tag == "Enemy" && affectedTanks.Add(other)) {
			EnemyTank enemyTank = other.gameObject.GetComponent<EnemyTank> ();
            // The freeze covers the push time plus the wave's remaining life plus one physics
            // step. This keeps the AI idle until CheckVelocity hands the agent back.
            enemyTank.AddStatusEffect(pushTime + (fullLiveTime - Time.time + startTime) + Time.fixedDeltaTime, EnemyTank.StatusEffect.freeze);
			if (enemyTank.agent.hasPath) {
				enemyTank.agent.ResetPath ();
			}
			// A fresh gravity-free rigidbody, limited to horizontal movement without rotation,
			// carries the pushed tank while the agent is disabled.
			Rigidbody rb = enemyTank.gameObject.AddComponent<Rigidbody> ();
			rb.useGravity = false;
			rb.interpolation = RigidbodyInterpolation.Interpolate;
			rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
			rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ ;
			enemyTank.agent.velocity = Vector3.zero;
			enemyTank.agent.enabled = false;
			rb.AddForce (transform.forward * pushSpeed, ForceMode.VelocityChange);
			StartCoroutine (CheckVelocity (rb, enemyTank));

		} else if (other.gameObject.layer == enemyBulletsLayer) {
			BaseBullet bullet = other.GetComponent<BaseBullet> ();
			bullet.DestroyBullet ();
		}

	}

	// After physical collision velocity of enemy changes (enemy has inertia), but it moves withoun acceleration -> we can detect collision from walls
	IEnumerator CheckVelocity(Rigidbody rb, EnemyTank tank) {
		yield return new WaitForFixedUpdate ();

		// The push ends after pushTime plus what remains of the wave's life, counted from this
		// step.
		float pushStopTime = Time.time + pushTime + (fullLiveTime - Time.time + startTime);
		Vector3 lastRbPosition = rb.position;
		yield return new WaitForFixedUpdate ();
		// The reference direction is sampled one step after the force was applied; each later step
		// compares its displacement direction against it.
		Vector3 startDirection = rb.velocity.normalized;
		while (Time.time < pushStopTime && rb != null) {
			Vector3 realVelocity = rb.position - lastRbPosition;
			lastRbPosition = rb.position;
			// Any change in displacement direction counts as a wall hit: the tank gets an EMP stun
			// and hero-scaled wall damage, and the rigidbody is removed at once.
			if (realVelocity.normalized != startDirection) {
				tank.AddStatusEffect (stunDuration, EnemyTank.StatusEffect.emp);
				tank.TakeDamage (GameManager.instance.hero.heroParams.CalculateDamage (wallDamage), null);
				Destroy (rb);
				break;
			}
			yield return new WaitForFixedUpdate ();
		}
		// Whether the loop timed out or hit a wall, the agent is re-enabled and any remaining
		// rigidbody is removed.
		if (tank != null) {
			tank.agent.enabled = true;
			if (rb != null) {
				Destroy (rb);
			}
		}
	}

	void Disable() 
	{
		col.enabled = false;
		// Destruction is delayed by stun, push time and one second; CheckVelocity coroutines run
		// on this ejector and stop when it is destroyed.
		Destroy (gameObject, stunDuration + pushTime + 1f);
	}
}

public class PowerWaveSkill : BaseSkill 
{
	public int wallDamage;
	public float pushDistance;
	public float stunDuration;
	public PowerWaveEjector ejectorPrefab;

	public override void SkillMain(Vector3 direction){
		SoundManager.instance.PlaySound (skillSound, soundVolume);

		// Spawned one unit ahead of the hero along the direction; the fields are set right after
		// Instantiate, before the ejector's Start runs.
		PowerWaveEjector ejector = Instantiate (ejectorPrefab, GameManager.instance.hero.rigidBody.position + direction.normalized,
			Quaternion.LookRotation(direction));
		ejector.wallDamage = wallDamage;
		ejector.stunDuration = stunDuration;
		ejector.pushDistance = pushDistance;
	}
}
