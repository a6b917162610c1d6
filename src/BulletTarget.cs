/*
 * Enemy shot that slides horizontally toward the hero at startSpeed units per second while keeping
 * its own height. It retries FindTarget every frame while it has no target. It is destroyed after
 * lifeDuration seconds or on any collision, and damages an Enemy- or Hero-tagged tank that it
 * hits.
 */
using UnityEngine;

public class BulletTarget : BaseBullet
{
    Transform target;
    Vector3 finishPosition;

    public float maxHeight = 4f, lifeDuration = 5f;

    void Start()
    {
        target = null;
        Destroy(gameObject, lifeDuration);
    }

    private void Update()
    {
        if (target)
        {
            Vector3 targetPos = Vector3.MoveTowards(transform.position, target.transform.position, startSpeed * Time.deltaTime);
            targetPos.y = transform.position.y;
            transform.position = targetPos;
        }
        else
        {
            FindTarget();
        }
    }

    void FindTarget()
    {
        // A shot on the BulletHero layer never takes a target, so Update moves nothing on its own.
        if (gameObject.layer == LayerMask.NameToLayer("BulletHero"))
        {
            return;
        }
        else if (GameManager.instance && GameManager.instance.hero)
        {
            target = GameManager.instance.hero.transform;
        }
    }

    public void Shoot()
    {
        FindTarget();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Enemy" || collision.gameObject.tag == "Hero")
        {
            BaseTank tank = collision.gameObject.GetComponent<BaseTank>();
            tank.TakeDamage(damage, this);
            Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
