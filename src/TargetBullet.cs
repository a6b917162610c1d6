/*
 * Moves horizontally startSpeed units per second toward the transform given to SetTarget. With no
 * target, or once it is destroyed, it moves straight forward. Height never changes.
 */
using UnityEngine;

public class TargetBullet : BaseBullet
{
    Transform target;

    void Start()
    {

    }

    public void SetTarget(Transform t)
    {
        target = t;
    }

    void Update()
    {
        Vector3 targetPos;
        if (target)
        {
            targetPos = Vector3.MoveTowards(transform.position, target.transform.position, startSpeed * Time.deltaTime);
        }
        else
        {
            targetPos = transform.position + transform.forward * startSpeed * Time.deltaTime;
        }
        targetPos.y = transform.position.y;
        transform.position = targetPos;
    }
}
