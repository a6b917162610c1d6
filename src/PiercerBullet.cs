/*
 * Shot that passes through Hero-tagged objects, damaging them and spawning FX one unit above them
 * unless the reflect barrier is up. Any other collider except a reflect barrier stops it: FX, a
 * frozen body and a disabled collider.
 */
using UnityEngine;

public class PiercerBullet : BaseBullet
{
    public Collider col;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Hero")
        {
            if (!GameManager.instance.hero.heroParams.isReflectBarrier)
            {
                other.gameObject.GetComponent<BaseTank>().TakeDamage(damage, null);
                Instantiate(explosionFX, other.transform.position + Vector3.up, transform.rotation);
            }
        }
        else if (other.gameObject.tag != "ReflectBarrier")
        {
            DisableBullet();
        }
    }

    void DisableBullet()
    {
        Instantiate(explosionFX, transform.position, transform.rotation);
        m_rb.isKinematic = true;
        col.enabled = false;
    }
}
