/*
 * Drops dropBoxesCount boxes at random walkable spots within about 20 units of the caster, finding
 * each spot by sampling the NavMesh.
 */
using UnityEngine;
using UnityEngine.AI;

public class AirDropSkill : BaseSkill
{
    public Transform dropBox;
    public int dropBoxesCount;

    public override void SkillMain(Vector3 direction)
    {
        for (int i = 0; i < dropBoxesCount; i++)
        {
            // Up to ten tries per box, each with a new random point and an allowed snap distance
            // one unit larger than the last; a box whose tries all fail is not dropped.
            for (int j = 0; j < 10; j++)
            {
                NavMeshHit hit;
                if (NavMesh.SamplePosition(transform.position + UnityEngine.Random.insideUnitSphere * 20f, out hit, j, NavMesh.AllAreas))
                {
                    SoundManager.instance.PlaySound(skillSound, soundVolume);
                    // Y is forced to 0 so the box sits on the ground plane whatever height was
                    // sampled.
                    Instantiate(dropBox, new Vector3(hit.position.x, 0, hit.position.z), Quaternion.identity);
                    break;
                }
            }
        }
    }
} 
