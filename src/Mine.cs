/*
 * Mine whose SphereCollider is enabled 0.5 seconds after spawn. An Enemy-tagged object entering
 * damages every enemy-layer collider within aoeRadius, scaled by the hero's damage calculation. A
 * hero-layer object entering damages hero-layer colliders unless the hero's reflect barrier is up.
 * Either case plays a sound and calls DestroyBullet. The exploded flag stops repeats.
 */
using UnityEngine;

public class Mine : BaseBullet
{
    [SerializeField]
    private AudioClip explosionSound;
    public float aoeRadius = 1f;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("ActivateMine", 0.5f);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (exploded)
        {
            return;
        }
        if (other.tag == "Enemy")
        {
            exploded = true;
            Collider[] cols = Physics.OverlapSphere(transform.position, aoeRadius, GameManager.enemyLayer);
            foreach (Collider col in cols)
            {
                // Enemy damage passes through the hero's CalculateDamage, but hero damage below
                // uses the raw value.
                col.gameObject.GetComponent<BaseTank>().TakeDamage(GameManager.instance.hero.heroParams.CalculateDamage(damage), null);
            }
            SoundManager.instance.PlaySound(explosionSound, 1f);
            DestroyBullet();
        }

        if (LayerMask.LayerToName((other.gameObject.layer)) == "Hero")
        {
            exploded = true;
            Collider[] cols = Physics.OverlapSphere(transform.position, aoeRadius, GameManager.heroLayer);
            if (!GameManager.instance.hero.heroParams.isReflectBarrier)
            {
                foreach (Collider col in cols)
                {
                    col.gameObject.GetComponent<BaseTank>().TakeDamage(damage, null);
                }
            }
            SoundManager.instance.PlaySound(explosionSound, 1f);
            DestroyBullet();
        }
    }

    void ActivateMine()
    {
        GetComponent<SphereCollider>().enabled = true;
    }
}
