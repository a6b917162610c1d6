/*
 * Player missile that starts forward at 3 units per second and homes on the NavMeshAgent of the
 * hero's closest target. Each physics step it steers toward that agent's predicted position, holds
 * near height 3 and brakes when close. Without a target it weaves and polls a box ahead every 0.2
 * seconds. It explodes once on any trigger, when time runs out, or when it falls below y = 0,
 * damaging enemy-layer colliders within aoeRadius.
 */
using UnityEngine;
using UnityEngine.AI;

public class HomingMissile : BaseBullet
{
    NavMeshAgent target;
    public float maxSpeed;
    [HideInInspector]
    public float speedKoef;
    public float aoeRadius = 1f;

    float sqrMaxSpeed;
    float targetAngle;
    float weavePhase;

    Vector3 targetVect;
    bool lookingForTarget;

    // Start is called before the first frame update
    void Start()
    {
        weavePhase = Random.Range(0, Mathf.PI * 2);
        m_rb.velocity = transform.forward * 3;
        Invoke("ExplodeAoE", radiusAttack / startSpeed);
        sqrMaxSpeed = Mathf.Pow(maxSpeed, 2);
        Transform closest = GameManager.instance.hero.GetClosestTarget();
        if(closest!=null)
        {
            target = closest.GetComponent<NavMeshAgent>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void FixedUpdate()
    {

        Vector3 randHVect = Vector3.zero;

        // Pulls toward height 3; for example, y = 1 gives 2. A value above 3 means y is below 0,
        // which detonates the missile.
        float heightCorrection = 3 - m_rb.position.y;
        if(heightCorrection>3)
        {
            ExplodeAoE();
        }
        speedKoef = m_rb.velocity.sqrMagnitude / sqrMaxSpeed;

        if (target != null)
        {
            // Leads the target by half its agent velocity.
            targetVect = target.transform.position - transform.position + target.velocity / 2;
            // A squared distance of 36 means 6 units. Farther away, the vertical aim is replaced
            // by the height correction. Within 6 units the missile aims straight at the target and
            // brakes with a backward impulse while speedKoef is above 0.15.
            if (targetVect.sqrMagnitude > 36)
            {
                targetVect = new Vector3(targetVect.x, heightCorrection, targetVect.z);
            }
            else if (speedKoef>0.15f)
            {
                m_rb.AddForce(-transform.forward * speedKoef* 2, ForceMode.Impulse);
            }
        }
        else
        {
            
            // With no target it keeps its heading horizontally, and the weave grows with speed.
            targetVect = new Vector3(transform.forward.x, heightCorrection, transform.forward.z);
            randHVect = transform.right * Mathf.Sin(weavePhase) * 100f * speedKoef;
            weavePhase += Time.deltaTime;
            // The flag ensures only one repeating search runs at a time.
            if (!lookingForTarget)
            {
                lookingForTarget = true;
                InvokeRepeating("LookForNewTarget", 0f, 0.2f);
            }
        }

        // Thrust lerps from maxSpeed at rest to 0 at full speed.
        m_rb.AddForce(targetVect.normalized * Mathf.Lerp(maxSpeed, 0, speedKoef) + randHVect);

        m_rb.MoveRotation(Quaternion.LookRotation(m_rb.velocity));
    }

    private void OnTriggerEnter(Collider other)
    {
        ExplodeAoE();
    }

    void LookForNewTarget()
    {
        // The box has half-extents of 5 and is centred 5 units ahead, so it spans from the missile
        // to 10 units ahead. The collider nearest the box centre is chosen and polling stops.
        Vector3 center = m_rb.position + transform.forward * 5;
        Collider[] cols = Physics.OverlapBox(center, new Vector3(5, 5, 5), m_rb.rotation, GameManager.enemyLayer);
        if (cols.Length > 0)
        {
            Transform theChosenOne = cols[0].transform;
            CancelInvoke("LookForNewTarget");
            lookingForTarget = false;
            if (cols.Length > 1)
            {
                float bestDist = (theChosenOne.position - center).sqrMagnitude;
                foreach (Collider col in cols)
                {
                    float currentDist = (col.transform.position - center).sqrMagnitude;
                    if (currentDist < bestDist)
                    {
                        theChosenOne = col.transform;
                        bestDist = currentDist;
                    }
                }
            }
            target = theChosenOne.GetComponent<NavMeshAgent>();
        }
    }

    void ExplodeAoE()
    {
        if (exploded)
        {
            return;
        }
        exploded = true;
        Collider[] cols = Physics.OverlapSphere(m_rb.position, aoeRadius, GameManager.enemyLayer);
        foreach (Collider col in cols)
        {
            col.gameObject.GetComponent<BaseTank>().TakeDamage(damage, null);
        }
        ParticleSystem eff =Instantiate(explosionFX, m_rb.position, Quaternion.identity);
        eff.transform.localScale = new Vector3(aoeRadius, aoeRadius, aoeRadius);
        Destroy(gameObject);
    }
}
