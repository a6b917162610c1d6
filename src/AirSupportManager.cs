/*
 * Spawned once per air-support cast. After missileCount is set, it fires that many missiles along
 * its forward line over about two seconds and then destroys itself. Damage scaling is read once in
 * Start from the hero's attack coefficient.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AirSupportManager : MonoBehaviour
{
    public BaseBullet missilePrefab;
    [HideInInspector]
    public int missileCount;
    float damageMultiplier;

    public AudioClip airSupportExp;

    // Use this for initialization
    void Start ()
    {
        damageMultiplier = GameManager.instance.hero.heroParams.koefAttackDamage;

        SoundManager.instance.PlaySound(airSupportExp, 1);
        StartCoroutine(SpawnMissiles());
    }

    IEnumerator SpawnMissiles()
    {
        // The first missile starts 7 units behind and 10 units above the spawner; later missiles
        // step forward so the whole row spans 15 units.
        Vector3 offset = transform.position - transform.forward * 7 + Vector3.up * 10;
        Vector3 interval = transform.forward * (15f / missileCount);
        // Example: 5 missiles give 3-unit spacing and 0.4 s between launches.
        float timeInterval = 2f / missileCount;
        for (int i = 0; i < missileCount; ++i)
        {
            yield return new WaitForSeconds(timeInterval);

            // Pitched down 45 degrees with a small random yaw; integer Range excludes its max, so
            // the yaw is -2 to 1 degrees.
            BaseBullet missile = Instantiate(missilePrefab, offset + interval * i, 
                transform.rotation * Quaternion.Euler(45, 
                UnityEngine.Random.Range(-2, 2), 0));

            missile.damage = (int)(missile.damage * damageMultiplier);
        }

        Destroy(gameObject);
    }
}
