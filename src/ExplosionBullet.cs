/*
 * Turns the base collision handling into an area blast. Every enemy-layer collider within
 * explosionRadius is damaged, FX scaled by the radius appear at ground height, and a sound plays.
 * The exploded flag stops repeated triggers before destruction from blasting again.
 */
using UnityEngine;

public class ExplosionBullet : BaseBullet
{
    [SerializeField]
    private AudioClip explosionSound;
    public float explosionRadius = 5.0f;
    [SerializeField]
    float soundVolume = 1.0f;

    public override void DestroyBullet()
    {
        if (exploded)
        {
            return;
        }
        exploded = true;
        Collider[] cols = Physics.OverlapSphere(transform.position, explosionRadius, GameManager.enemyLayer);
        foreach (Collider col in cols)
        {
            col.gameObject.GetComponent<EnemyTank>().TakeDamage(damage, null);
        }
        ParticleSystem eff = Instantiate(explosionFX, new Vector3(transform.position.x, 0, transform.position.z), Quaternion.identity);
        eff.transform.localScale *= explosionRadius;
        SoundManager.instance.PlaySound(explosionSound, soundVolume);
        Destroy(gameObject);
    }
}
