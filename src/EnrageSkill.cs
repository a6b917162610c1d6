/*
 * Temporarily enrages the hero by multiplying outgoing damage, incoming damage and attack speed.
 * It then refreshes the reload duration so the new attack speed takes effect. After timeDuration,
 * each factor is divided back out and the reload duration is refreshed again.
 */
using UnityEngine;

public class EnrageSkill : BaseSkill
{
    public ParticleSystem berserkerAura;
    public float timeDuration = 10f;
    public float damageMultiplier = 1.5f;
    public float incomeDamageMultiplier = 1.25f;
    public float attackSpeedMultiplier = 1.25f;

    public override void SkillMain(Vector3 vec)
    {
        GameManager.instance.hero.heroParams.koefAttackDamage *= damageMultiplier;
        // A multiplier above 1 makes the hero take more damage while enraged.
        GameManager.instance.hero.koefIncomeDamage *= incomeDamageMultiplier;
        GameManager.instance.hero.heroParams.attackSpeed *= attackSpeedMultiplier;
        GameManager.instance.hero.RefreshReloadDuration();
        
        SoundManager.instance.PlaySound(skillSound, soundVolume);

        GameManager.instance.hero.AddFXWithTimer(berserkerAura, GameManager.instance.hero.transform, timeDuration);
        Invoke("DisableBerserkMode", timeDuration);
    }

    void DisableBerserkMode()
    {
        // Multiplying by the reciprocal undoes the boost; e.g. 2 × 1.5 = 3, then 3 × (1/1.5) = 2.
        GameManager.instance.hero.heroParams.koefAttackDamage *= (1 / damageMultiplier);
        GameManager.instance.hero.koefIncomeDamage *= (1 / incomeDamageMultiplier);
        GameManager.instance.hero.heroParams.attackSpeed *= (1/attackSpeedMultiplier);
        // Called again so the reload duration matches the restored attack speed.
        GameManager.instance.hero.RefreshReloadDuration();
    }
}
