/*
 * Releases an EMP around the caster. It shows a burst effect scaled to the radius, then gives each
 * enemy in range the emp status and an electrified effect for duration. It also shuts down the
 * engines of enemy homing missiles in the same sphere.
 */
using UnityEngine;

public class EMPSkill : BaseSkill
{
    public int radius = 10;
    public float duration = 5f;

    public override void SkillMain(Vector3 vec)
    {
        Debug.Log("GameManager.instance.enemies count = " + GameManager.instance.enemies.Count);
        
        Transform EMPFX = Instantiate(GameManager.instance.empMainFX, transform.position, Quaternion.identity);
        // At the default radius of 10 the prefab keeps its own scale; other radii set a uniform
        // scale equal to the radius, e.g. 6 gives (6, 6, 6).
        if (radius != 10)
        {
            EMPFX.localScale = new Vector3(radius, radius, radius);
        }
        Destroy(EMPFX.gameObject, 3);
        SoundManager.instance.PlaySound(skillSound, soundVolume);

        Collider[] cols = Physics.OverlapSphere(transform.position, radius, GameManager.enemyLayer);
        foreach (var col in cols)
        {
            EnemyTank enemyTank = col.gameObject.GetComponent<EnemyTank>();

            enemyTank.AddStatusEffect(duration, EnemyTank.StatusEffect.emp);

            // Parented to the enemy so the effect follows it. Its duration is set before Play, and
            // it is destroyed when the status ends.
            ParticleSystem fx = Instantiate<ParticleSystem>(GameManager.instance.empElectrizedFX, col.transform);
            ParticleSystem.MainModule main = fx.main;
            main.duration = duration;
            fx.Play();
            Destroy(fx.gameObject, duration);
        }

        // A second sphere query over the enemy bullet layer; colliders without EnemyHomingMissile
        // are skipped.
        Collider[] bulletCols = Physics.OverlapSphere(transform.position, radius, GameManager.enemyBullets);
        foreach (var col in bulletCols)
        {
            EnemyHomingMissile enemyHomingMissile = col.gameObject.GetComponent<EnemyHomingMissile>();
            if (enemyHomingMissile != null)
            {
                enemyHomingMissile.DisableEngine();
            }
        }
    }
}
