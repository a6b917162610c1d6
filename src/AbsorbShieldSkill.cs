/*
 * Gives the hero a temporary energy shield sized from its health. SkillMain adds the bonus, spawns
 * an effect that follows the hero, and schedules the bonus's removal after timeDuration. A
 * coroutine meanwhile destroys the effect early if the shield runs out. The bonus is stored in a
 * field so the later removal subtracts the same amount that was added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbsorbShieldSkill : BaseSkill
{
    public GameObject fxPrefab;
    GameObject fx;
    public float healthKoef;
    public float timeDuration;

    int energyShieldBonus;

    public override void SkillMain(Vector3 vec)
    {
        SoundManager.instance.PlaySound(skillSound, soundVolume);

        // Example: health 200 with healthKoef 0.25 gives a bonus of 50; the int cast drops any
        // fraction.
        energyShieldBonus = (int)(GameManager.instance.hero.heroParams.health * healthKoef);

        GameManager.instance.hero.heroParams.energyShield += energyShieldBonus;
        fx = Instantiate(fxPrefab);

        fx.GetComponent<StickToTarget>().target = GameManager.instance.hero.transform;
        
        Invoke("DisableAbsorbShield", timeDuration);
        StartCoroutine(CheckShield(fx));
    }

    IEnumerator CheckShield(GameObject fxGO)
    {
        float endTime = Time.time + timeDuration;
        while (GameManager.instance.hero.heroParams.energyShield > 0 && Time.time < endTime)
        {
            yield return null;
        }

        if (fxGO != null)
        {
            Destroy(fxGO);
        }
    }

    void DisableAbsorbShield()
    {
        var heroParamsEnergyShield = GameManager.instance.hero.heroParams.energyShield;
        // Takes away at most the bonus and never goes below zero, so a shield already partly
        // absorbed just empties; e.g. 30 left minus a bonus of 50 clamps to 0.
        GameManager.instance.hero.heroParams.energyShield = Mathf.Clamp(heroParamsEnergyShield - energyShieldBonus, 0, heroParamsEnergyShield);
    }
}
