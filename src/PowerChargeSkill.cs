/*
 * Implements a dash attack: the caster charges along a direction, cut short by an obstacle
 * spherecast, carrying a trigger ejector that stuns and damages the opposing side.
 * PowerChargeSkill computes the end point and runs a coroutine that drives the hero's or enemy's
 * rigidbody at a fixed speed until a computed stop time, with the caster's own collider disabled
 * meanwhile. It spawns the ejector as a child, passes it damage, stun duration and that stop time,
 * and destroys it when the dash ends. The ejector uses the stop time to fade its shader in and
 * out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Trigger volume attached to a charging tank; the layer of its own GameObject decides whether it
/// hits enemies or the hero.
/// </summary>
public class PowerChargeEjector : MonoBehaviour {
	[HideInInspector]
	public int damage;
	[HideInInspector] 
	public float duration;
	[HideInInspector] 
	public float stopTime;
	IEnumerator heroFX;
    [SerializeField] AudioClip impactSound;

	Material fxMat;
	[Range(0f,1f)][SerializeField]private float soundVolume = 1f;


	void Start() {
		// sharedMaterial is the material asset shared by every renderer using it, so offsets
		// written here show on all of them; OnDestroy resets the offset to zero.
		fxMat = GetComponent<MeshRenderer> ().sharedMaterial;
		StartCoroutine (FXGrow ());
	}

	void OnTriggerEnter(Collider other) {
		// An ejector on the Hero layer only affects Enemy-tagged colliders. The enemy gets an EMP
		// status for the stun duration, takes the precomputed damage, and gets an electrized
		// effect that plays and is destroyed after the same duration.
		if (other.gameObject.tag == "Enemy" && LayerMask.LayerToName(gameObject.layer) == "Hero") {
			EnemyTank enemyTank = other.gameObject.GetComponent<EnemyTank> ();
			enemyTank.AddStatusEffect (duration, EnemyTank.StatusEffect.emp);
			enemyTank.TakeDamage (damage, null);
            SoundManager.instance.PlaySound(impactSound, soundVolume);
            var fx = Instantiate (GameManager.instance.empElectrizedFX, enemyTank.transform);
			var main = fx.main;
			main.duration = duration;
			fx.Play ();
			Destroy (fx.gameObject, duration);
		}

		// Reverse case: an ejector on the Enemies layer hits colliders on the Hero layer.
		if (LayerMask.LayerToName (gameObject.layer) == "Enemies"
			&& LayerMask.LayerToName (other.gameObject.layer) == "Hero") {
			HeroTank heroTank = other.gameObject.GetComponent<HeroTank> ();
			heroTank.SetEffect (HeroTank.StatusEffect.emp, duration); 
			heroTank.TakeDamage (damage, null);
            SoundManager.instance.PlaySound(impactSound, soundVolume);
            var fx = Instantiate (GameManager.instance.empElectrizedFX, other.transform);
			var main = fx.main;
			main.duration = duration;
			fx.Play ();
			Destroy (fx.gameObject, duration);
		}
    }


    /// <summary>
    /// Scrolls the _Alpha texture offset from -1 up to 0 at 5 units per second (about 0.2 s), holds
    /// it until 0.1 s before stopTime, then scrolls it back down to -1.
    /// </summary>
    IEnumerator FXGrow() {
		float offset = -1f;
		fxMat.SetTextureOffset ("_Alpha", new Vector2 (0, offset));
		while (fxMat.GetTextureOffset ("_Alpha").y < 0) {
			offset += Time.deltaTime * 5f;
			fxMat.SetTextureOffset ("_Alpha", new Vector2 (0, offset));
			yield return new WaitForEndOfFrame ();
		}
		fxMat.SetTextureOffset ("_Alpha", new Vector2 (0, 0));
		// stopTime is an absolute Time.time, so this waits for the remaining dash minus 0.1 s; for
		// example, stopTime 12.0 reached at Time.time 11.5 waits 0.4 s.
		yield return new WaitForSeconds (stopTime - Time.time - 0.1f);
		while (fxMat.GetTextureOffset ("_Alpha").y > -1) {
			offset -= Time.deltaTime * 5f;
			fxMat.SetTextureOffset ("_Alpha", new Vector2 (0, offset));
			yield return new WaitForEndOfFrame ();
		}
	}

	void OnDestroy() {
		fxMat.SetTextureOffset ("_Alpha", new Vector2 (0, 0));
	}
}

public class PowerChargeSkill : BaseSkill {

	public int damage;
	public int stunDuration;
	public float chargeDistance;
	public PowerChargeEjector ejectorPrefab;
	public LayerMask obstacles;
	Rigidbody rb;

    [HideInInspector]
    public bool dropMines;

	public GameObject enemyTelegraphSprite;
    

	float speed = 20f;


	/// <summary>
	/// Both branches cast a sphere of radius 0.7 from one unit behind the start along the
	/// direction; the first obstacle within chargeDistance pulls the end point back to the hit
	/// point.
	/// </summary>
	public override void SkillMain(Vector3 direction){
		SoundManager.instance.PlaySound (skillSound, soundVolume);

		if (!isEnemy) {
			Vector3 endPoint = GameManager.instance.hero.rigidBody.position + direction.normalized * chargeDistance;
			RaycastHit hitInfo;
			if (Physics.SphereCast(GameManager.instance.hero.rigidBody.position - direction.normalized,
				0.7f, direction, out hitInfo, chargeDistance, obstacles)) {
				endPoint = hitInfo.point;
			}
			StartCoroutine (MoveHero(endPoint));
		} else {
			// Enemies get a temporary rigidbody for the dash, and MoveEnemy destroys it when the
			// charge ends.
			rb = gameObject.AddComponent<Rigidbody> ();
			Vector3 endPoint = rb.position + direction.normalized * chargeDistance;
			RaycastHit hitInfo;
			if (Physics.SphereCast(rb.position - direction.normalized,
				0.7f, direction, out hitInfo, chargeDistance, obstacles)) {
				endPoint = hitInfo.point;
			}
			StartCoroutine (MoveEnemy(endPoint));
		}
	}

	IEnumerator MoveEnemy(Vector3 worldPoint) 
	{
        // dropMines stays false for the whole charge, including the one-second wind-up, and is set
        // back to true only after it.
        dropMines = false;

		Collider col = gameObject.GetComponent<Collider> ();
		Vector3 direction = worldPoint - rb.position;

		// The tank's own collider stays off from the start of the wind-up to the end of the dash.
		col.enabled = false;
		yield return new WaitForSeconds (1f);

		// Duration is distance over speed, so a 10-unit charge at speed 20 lasts 0.5 s from this
		// point.
		float stopTime = Time.time + direction.magnitude / speed;
		Vector3 velocity = direction.normalized * speed;

		PowerChargeEjector ejector = Instantiate (ejectorPrefab, transform);
		ejector.damage = damage;
		ejector.duration = stunDuration;
		ejector.stopTime = stopTime;


		// The telegraph sprite is hidden once the actual dash starts.
		enemyTelegraphSprite.SetActive (false);
		while (Time.time <= stopTime) {
			// Velocity is reapplied every physics step, keeping the speed constant until stopTime.
			rb.velocity = velocity;
			yield return new WaitForFixedUpdate ();
		}

		Destroy (ejector.gameObject);


		col.enabled = true;
        dropMines = true;

		Destroy (rb);
	}

	/// <summary>
	/// Locks hero movement and attack, turns the hero toward the dash and waits one physics step.
	/// It then drives the rigidbody like MoveEnemy but without the wind-up, and damage is scaled
	/// through the hero's parameters.
	/// </summary>
	IEnumerator MoveHero(Vector3 worldPoint) {
		Collider col = GameManager.instance.hero.GetComponent<Collider> ();
		Vector3 direction = worldPoint - GameManager.instance.hero.rigidBody.position;

		GameManager.instance.hero.enabledMove = false;
		GameManager.instance.hero.enabledAttack = false;
		col.enabled = false;

		GameManager.instance.hero.rigidBody.rotation = Quaternion.LookRotation (direction);

		yield return new WaitForFixedUpdate ();


		float stopTime = Time.time + direction.magnitude / speed;

		PowerChargeEjector ejector = Instantiate (ejectorPrefab, transform);
		ejector.damage = GameManager.instance.hero.heroParams.CalculateDamage(damage);
		ejector.duration = stunDuration;
		ejector.stopTime = stopTime;

		Vector3 velocity = direction.normalized * speed;
		while (Time.time <= stopTime) {
			GameManager.instance.hero.rigidBody.velocity = velocity;
			yield return new WaitForFixedUpdate ();
		}

		// Leaves the hero moving at unit speed in the dash direction rather than at full dash
		// speed.
		GameManager.instance.hero.rigidBody.velocity = GameManager.instance.hero.rigidBody.velocity.normalized;

		Destroy (ejector.gameObject);


		col.enabled = true;

		// Controls return one physics step after the collider is re-enabled.
		yield return new WaitForFixedUpdate ();

		GameManager.instance.hero.enabledMove = true;
		GameManager.instance.hero.enabledAttack = true;
	}
}
