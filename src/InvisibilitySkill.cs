/*
 * Temporarily hides the hero: SkillMain speeds it up, moves it to the "Invisible" layer, swaps its
 * material and spawns a decoy wearing its meshes and texture as the enemy target. After
 * timeDuration, Invoke calls DisableInvisibility to restore the target, layer and speed.
 */
using UnityEngine;

public class InvisibilitySkill : BaseSkill {

	public float timeDuration = 6;
	public float moveSpeedMultiplier = 1.25f;
	public FakeHeroTank clonePrefab;
	private FakeHeroTank fakeHero;

	private MeshFilter heroBaseMesh;

	private MeshFilter heroTurretMesh;

	void Start () {
		heroTurretMesh = GetComponent<BaseTank>().turret.GetComponentInChildren<MeshFilter>();
		heroBaseMesh = GetComponent<BaseTank>().GetComponentInChildren<MeshFilter>();
	}

	public override void SkillMain(Vector3 vec) {
		// DisableInvisibility undoes this by multiplying by the reciprocal: a moveSpeed of 4 with
		// multiplier 1.25 becomes 5, then 5 × 0.8 returns it to 4.
		GameManager.instance.hero.heroParams.moveSpeed *= moveSpeedMultiplier;

		GameManager.instance.hero.gameObject.layer = LayerMask.NameToLayer("Invisible");
		SoundManager.instance.PlaySound(skillSound, soundVolume);
		fakeHero = Instantiate(clonePrefab, transform.position, transform.rotation);
		fakeHero.duration = timeDuration;
		fakeHero.turretModelMesh.sharedMesh = heroTurretMesh.sharedMesh;
		// Reading material gives this renderer its own copy, so setting the texture leaves the
		// prefab's material untouched.
		Material mat = fakeHero.turretModelMesh.transform.GetComponent<MeshRenderer>().material;
		mat.mainTexture = GameManager.instance.hero.initialMat.mainTexture;
		fakeHero.turretModelMesh.transform.localPosition = heroTurretMesh.transform.localPosition;
		fakeHero.baseModelMesh.sharedMesh = heroBaseMesh.sharedMesh;
		// The base reuses that copy so both parts of the decoy show the hero's texture.
		fakeHero.baseModelMesh.transform.GetComponent<MeshRenderer>().sharedMaterial = mat;
		GameManager.instance.enemyTarget = fakeHero;
		Invoke("DisableInvisibility", timeDuration);
		if (GameManager.instance && GameManager.instance.hero)
		{
			GameManager.instance.hero.ReplaceTankMaterialWithTimer(GameManager.instance.invisibilityMat, timeDuration);
		}
	}

	void DisableInvisibility() {
		GameManager.instance.enemyTarget = GameManager.instance.hero;
		GameManager.instance.hero.gameObject.layer = LayerMask.NameToLayer("Hero");
		GameManager.instance.hero.heroParams.moveSpeed *= (1 / moveSpeedMultiplier);
	}
}
