/*
 * Update picks a target every frame, turns the turret part flat toward it, and fires once the
 * reload time has passed. The bullet starts along the same heading, and a TargetBullet is also
 * given the target to follow.
 */
using UnityEngine;

/// <summary>
/// A turret placed by TurretSkill. On the "Enemies" layer it fires at GameManager's enemyTarget,
/// otherwise at the nearest enemy within attackRadius. It is gone after lifeTime.
/// </summary>
public class Turret : MonoBehaviour
{
    public Transform turret;
    public Transform spawnerBulletTransform;
    public BaseBullet bulletPrefab;
    public float reloadDuration = 1f;
    public float attackRadius = 10f;
    public float lifeTime = 10f;

    float nextShootTime;

    void Start()
    {
        Destroy(gameObject, lifeTime);
    }

    void Update()
    {
        Transform target = GetTarget();
        if (target == null)
        {
            return;
        }

        Vector3 heading = target.position - turret.position;
        // Zeroing y keeps the turn in the horizontal plane, so the turret does not tilt toward
        // targets above or below it.
        heading.y = 0f;
        turret.rotation = Quaternion.LookRotation(heading);

        if (Time.time >= nextShootTime)
        {
            // The reload restarts only when a shot is fired, so a turret left idle without a
            // target fires on the first frame a target appears.
            nextShootTime = Time.time + reloadDuration;
            BaseBullet bullet = Instantiate(bulletPrefab, spawnerBulletTransform.position, Quaternion.LookRotation(heading));
            if (bullet is TargetBullet targetBullet)
            {
                targetBullet.SetTarget(target);
            }
        }
    }

    Transform GetTarget()
    {
        if (LayerMask.LayerToName(gameObject.layer) == "Enemies")
        {
            BaseTank target = GameManager.instance.enemyTarget;
            // Squared distances avoid a square root: with attackRadius 10, a target at distance 10
            // (squared 100) is still in range.
            if (target && (target.transform.position - transform.position).sqrMagnitude <= attackRadius * attackRadius)
            {
                return target.transform;
            }
            return null;
        }

        EnemyTank closest = GameManager.instance.GetClosestEnemy(transform.position, attackRadius);
        return closest ? closest.transform : null;
    }
}
