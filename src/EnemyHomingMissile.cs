/*
 * Enemy missile that is launched forward and steered each physics step toward a point ahead of
 * GameManager.enemyTarget, with a sideways sine wobble. When the engine cuts out after
 * radiusAttack / startSpeed seconds, gravity takes over. Any trigger other than a reflect barrier
 * makes it explode once, damaging hero-layer colliders within aoeRadius, spawning scaled FX and
 * playing a sound.
 */
using UnityEngine;

public class EnemyHomingMissile : BaseBullet
{
    public float maxSpeed;
    [HideInInspector]
    public float speedKoef;
    public float aoeRadius = 1f;

    float sqrMaxSpeed;
    float randomOffset;

    Vector3 targetVect;
    public Transform engine;
    public ParticleSystem engineFire;

    public AudioClip explosion;

    // Start is called before the first frame update
    void Start()
    {
        m_rb.AddForce(transform.forward * startSpeed, ForceMode.VelocityChange);
        Invoke("DisableEngine", (radiusAttack / startSpeed));
        // sqrMaxSpeed is computed once here, so zeroing maxSpeed later does not change the speed
        // ratio.
        sqrMaxSpeed = Mathf.Pow(maxSpeed, 2);
        randomOffset = Random.Range(0, Mathf.PI * 2);
    }

    void FixedUpdate()
    {
        // Gives 0 at rest and 1 at maxSpeed; it can exceed 1 above maxSpeed.
        speedKoef = m_rb.velocity.sqrMagnitude / sqrMaxSpeed;
        // Aims at the target position plus a tenth of its velocity, raised one unit. For example,
        // a target moving at 10 units per second is led by 1 unit.
        targetVect = GameManager.instance.enemyTarget.rigidBody.position + GameManager.instance.enemyTarget.realVelocity / 10 - m_rb.position + Vector3.up;
        // Forward thrust lerps from maxSpeed at rest to 1 at full speed, and after DisableEngine
        // from 0 to 1. The random phase keeps several missiles from weaving in step.
        m_rb.AddForce(transform.forward * Mathf.Lerp(maxSpeed, 1f, speedKoef) + transform.right * 4 * Mathf.Sin(Time.time + randomOffset));
        
        // Turns at most 7 - speedKoef degrees per step, so faster missiles turn less sharply; for
        // example, speedKoef 0.5 allows 6.5 degrees.
        m_rb.MoveRotation(Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(targetVect), 7f -speedKoef));
    }

    // Update is called once per frame
    void Update()
    {
        // Turns the engine visual at up to 360 degrees per second, but only while the target
        // direction is not clearly behind the direction of motion.
        if (Vector3.Dot(targetVect, m_rb.velocity) > -0.2f)
        {
            engine.rotation = Quaternion.RotateTowards(engine.rotation,
            Quaternion.LookRotation(Vector3.Reflect(-targetVect, m_rb.velocity)), Time.deltaTime * 360f);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Passes through reflect barriers without exploding, and explodes only once.
        if (other.gameObject.tag == "ReflectBarrier" || exploded)
        {
            return;
        }
        exploded = true;

        Collider[] cols = Physics.OverlapSphere(m_rb.position, aoeRadius, GameManager.heroLayer);
        foreach (Collider col in cols)
        {
            col.gameObject.GetComponent<BaseTank>().TakeDamage(damage, null);
        }
        ParticleSystem eff = Instantiate(explosionFX, m_rb.position, Quaternion.identity);
        eff.transform.localScale = new Vector3(aoeRadius, aoeRadius, aoeRadius);

        SoundManager.instance.PlaySound(explosion, 0.5f);

        Destroy(gameObject);
    }

    public void DisableEngine()
    {
        m_rb.useGravity = true;
        maxSpeed = 0;
        engineFire.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }
}
