/*
 * Plays the skill sound and, if a turret prefab is set, places one at the hero's position and
 * rotation, or at the caster's own for an enemy caster.
 */
using UnityEngine;

public class TurretSkill : BaseSkill
{
	public Turret turrel;


	public override void SkillMain(Vector3 vec)
	{
		SoundManager.instance.PlaySound(skillSound, soundVolume);

        if (turrel)
        {
            if (!isEnemy)
            {
                Instantiate(turrel, GameManager.instance.hero.transform.position, GameManager.instance.hero.transform.rotation);
            }
            else
            {
                Instantiate(turrel, gameObject.transform.position, gameObject.transform.rotation);
            }
        }
		
	}
}
