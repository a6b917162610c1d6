/*
 * Blinds each enemy within radius of the caster for timeDuration, then spawns an aura at the hero
 * with the same radius and duration. Does nothing unless both GameManager and its hero exist.
 */
using UnityEngine;

public class BlindnessSkill : BaseSkill
{
    public BlindAuraSpawner iconSpawner;
    public int radius = 10;
    public float timeDuration = 5f;

    public override void SkillMain(Vector3 vec)
    {
        if (GameManager.instance && GameManager.instance.hero)
        {
            Collider[] cols = Physics.OverlapSphere(transform.position, radius, GameManager.enemyLayer);
            foreach (var col in cols)
            {
                EnemyTank enemyTank = col.gameObject.GetComponent<EnemyTank>();
                enemyTank.AddStatusEffect(timeDuration, EnemyTank.StatusEffect.blind);
            }

            SoundManager.instance.PlaySound(skillSound, soundVolume);

            // The aura object only receives radius and duration; the blind status itself is
            // applied in the loop above.
            BlindAuraSpawner blindAura = Instantiate(iconSpawner, GameManager.instance.hero.transform.position, Quaternion.identity);
            blindAura.radius = radius;
            blindAura.duration = timeDuration;
        }
    }
}
