/*
 * Grenade that explodes after timer seconds or on colliding with an Enemy-tagged object. The blast
 * plays a sound, damages enemy-layer colliders within aoeRadius, spawns FX scaled to the radius
 * and destroys the grenade. The exploded flag keeps a collision and the timer from both detonating
 * it.
 */
using UnityEngine;

public class TimeDelayGrenade : BaseBullet
{
    public AudioClip explosionSound;
    public float aoeRadius = 1f;
    public float timer = 2;
    void Start()
    {
        Invoke("ExplodeAoE", timer);
    }

    private void OnTriggerEnter(Collider other)
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag== "Enemy")
        {
            ExplodeAoE();
        }
    }
    void ExplodeAoE()
    {
        if (exploded)
        {
            return;
        }
        exploded = true;
        SoundManager.instance.PlaySound(explosionSound, 1f);
        Collider[] cols = Physics.OverlapSphere(m_rb.position, aoeRadius, GameManager.enemyLayer);
        foreach (Collider col in cols)
        {
            col.gameObject.GetComponent<BaseTank>().TakeDamage(damage, null);
        }
        ParticleSystem eff = Instantiate(explosionFX, m_rb.position, Quaternion.identity);
        eff.transform.localScale = new Vector3(aoeRadius, aoeRadius, aoeRadius);
        Destroy(gameObject);
    }
}
