/*
 * Heals the hero over time: casting spawns an optional effect on the hero, then heals a percentage
 * of max health once per second, a number of times set by the truncated timeDuration.
 */
using UnityEngine;

public class RepairSkill : BaseSkill
{
    private int countTimes = 0;

    public int healthPercentage = 15;
	public float timeDuration = 0.5f;

    // Use this for initialization
    void Start()
    {
        countTimes = (int)timeDuration;
    }

    public GameObject effectRepairPrefab;
    GameObject healFX;

	public override void SkillMain(Vector3 vec)
	{
		SoundManager.instance.PlaySound(skillSound, soundVolume);

        if (effectRepairPrefab)
        {
            healFX = Instantiate(effectRepairPrefab, GameManager.instance.hero.transform);
        }

		// The count is the integer part of timeDuration; with the default 0.5 it is 0, yet the
		// first tick still heals once before the count check cancels it.
		countTimes = (int)timeDuration;
		InvokeRepeating("IncHealth", 0f, 1f);
	}

	void IncHealth()
	{
        Debug.Log("RepairSkill IncHealth");
        if (GameManager.instance && GameManager.instance.hero) {
            // For example, max health 200 at 15 percent adds 30 per tick.
            GameManager.instance.hero.IncCurrentHealth(GameManager.instance.hero.GetMaxHealth() * healthPercentage / 100f);
        }

		countTimes -= 1;

		if (countTimes <= 0)
		{
			CancelInvoke("IncHealth");

            if (healFX)
            {
                var fx = healFX.GetComponent<ParticleSystem>();
                if (fx)
                {
                    fx.Stop();
                }

                // Particles are stopped and the effect object is destroyed four seconds later.
                Destroy(healFX.gameObject, 4f);
                this.healFX = null;
            }
        }
	}
}
