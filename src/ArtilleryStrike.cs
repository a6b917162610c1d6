/*
 * Marks an artillery strike area and, once telegraphTiming seconds have passed, spawns the strike
 * effect at a random offset of up to 0.5 units on x and z. It then damages every collider in mask
 * within damageRadius. The object is removed half a second after the strike.
 */
using UnityEngine;

public class ArtilleryStrike : BaseBullet
{
    [Header("Artillery Strike Settings")]
    public Transform artilleryStrikeFX;
    public float telegraphTiming;
    public float damageRadius;
    [SerializeField]
    LayerMask mask;

    void Start()
    {
        Invoke("DoExplosions", telegraphTiming);
        Destroy(gameObject, telegraphTiming + 0.5f);
    }

    void DoExplosions()
    {
        Instantiate(artilleryStrikeFX, transform.position + new Vector3(Random.Range(-0.5f, 0.5f), 0, Random.Range(-0.5f, 0.5f)), Quaternion.identity);
        Collider[] cols = Physics.OverlapSphere(transform.position, damageRadius, mask);
        foreach (Collider col in cols)
        {
            col.GetComponent<BaseTank>().TakeDamage(damage, null);
        }
    }
}
