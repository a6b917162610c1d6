/*
 * Doubles the hero's attack damage coefficient for timeDuration. It shows a material swap and two
 * timed effects on the hero and its gun, then halves the coefficient back when the timer fires.
 */
using UnityEngine;

public class DamageX2Skill : BaseSkill
{
    public float timeDuration;

    public Material doubleDamageMat;
    public ParticleSystem doubleDamageAura;
    public ParticleSystem doubleDamageGunFX;

    public override void SkillMain(Vector3 vec)
    {
        // Multiplying, then later dividing, by 2 combines with other multipliers; e.g. 1.5 becomes
        // 3 and then returns to 1.5.
        GameManager.instance.hero.heroParams.koefAttackDamage *=2;

        if (GameManager.instance && GameManager.instance.hero)
        {
            GameManager.instance.hero.ReplaceTankMaterialWithTimer(doubleDamageMat, timeDuration);
            GameManager.instance.hero.AddFXWithTimer(doubleDamageAura, GameManager.instance.hero.transform, timeDuration);
            GameManager.instance.hero.AddFXWithTimer(doubleDamageGunFX, GameManager.instance.hero.spawnerBulletTransform, timeDuration);
        }

        Invoke("DisableDoubleDamage", timeDuration);
    }

    void DisableDoubleDamage()
    {
        GameManager.instance.hero.heroParams.koefAttackDamage /=2;
    }

}
