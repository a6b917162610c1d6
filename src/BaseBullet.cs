using UnityEngine;

// Base calss for physical bullets. View files EnemyHomingMissile.cs, GaussBullet.cs, HomingMissile.cs, PiercerBullet.cs, TimeDelayGrenade.cs and another files that are inherited from this base class for implementation.
[RequireComponent(typeof(Rigidbody))]
public class BaseBullet : MonoBehaviour
{
    public int damage = 1;
    public float radiusAttack = 10f;
    public float startSpeed = 0f;

    public ParticleSystem explosionFX;
    
    public Rigidbody m_rb;

    // Destroy waits for the end of the frame, so the shots that explode set this to explode only
    // once when a second collider is touched, or a second fixed step runs, before then.
    protected bool exploded;

    private void Start()
    {
        m_rb.velocity = transform.forward * startSpeed;
        // Lifetime is range divided by speed, e.g. 10 / 20 = 0.5 s. A startSpeed of 0 gives an
        // infinite lifetime.
        Destroy(gameObject, radiusAttack / startSpeed);
    }

    void OnTriggerEnter(Collider other)
    {
        // && binds tighter than ||: Enemy is always hit, Hero only when no reflect barrier is up.
        if (other.gameObject.tag == "Enemy" || other.gameObject.tag == "Hero" && !GameManager.instance.hero.heroParams.isReflectBarrier)
        {
            other.gameObject.GetComponent<BaseTank>().TakeDamage(damage, null);
            DestroyBullet();
        }
        else if (other.gameObject.tag != "ReflectBarrier" && other.gameObject.tag != "Hero")
        {
            DestroyBullet();
        }
    }

    public virtual void DestroyBullet()
    {
        if (explosionFX != null)
        {
            Instantiate(explosionFX, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }
}
