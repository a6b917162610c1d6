/*
 * Update does all the work. The lifetime countdown runs first, so the squadron is destroyed even
 * when there is no hero, and its damage passes through the hero's CalculateDamage.
 */
using UnityEngine;

namespace Tanks.Complete
{
    /// <summary>
    /// Drones spawned by LaserDronesSkill: they follow the hero and, every damageInterval, hurt the
    /// nearest enemy within attackRadius, until despawnTime runs out.
    /// </summary>
    public class LaserDroneSquadron : MonoBehaviour
    {
        public float despawnTime;
        public int damage = 10;
        public float damageInterval = 0.5f;
        public float attackRadius = 10f;

        float nextDamageTime;

        void Update()
        {
            despawnTime -= Time.deltaTime;
            if (despawnTime <= 0f)
            {
                Destroy(gameObject);
                return;
            }

            // Without a hero the squadron stays where it is and deals no damage, but its lifetime
            // keeps running down.
            if (!GameManager.instance.hero)
            {
                return;
            }
            transform.position = GameManager.instance.hero.transform.position;

            if (Time.time < nextDamageTime)
            {
                return;
            }

            EnemyTank closest = GameManager.instance.GetClosestEnemy(transform.position, attackRadius);
            if (closest)
            {
                // The interval restarts only after a hit, so when no enemy is in range, the next
                // enemy to come in range is hurt on the very next frame.
                nextDamageTime = Time.time + damageInterval;
                closest.TakeDamage(GameManager.instance.hero.heroParams.CalculateDamage(damage), null);
            }
        }
    }
}
