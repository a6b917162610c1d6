using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Base of every enemy: health, status effects, the wave's bookkeeping on death, and its own
/// enemy skills firing on their cooldown.
/// </summary>
public class EnemyTank : BaseTank
{
    public enum StatusEffect { blind, emp, freeze }

    public NavMeshAgent agent;
    public int health = 100;
    public float turretRotationSpeed = 180f;
    public float damageMultiplier = 1f;

    [HideInInspector] public bool isDisoriented;
    [HideInInspector] public bool isSilinced;
    [HideInInspector] public bool isRooted;

    private float blindEndTime;
    private float empEndTime;
    private float freezeEndTime;

    protected void Start()
    {
        if (!agent)
            agent = GetComponent<NavMeshAgent>();

        GameManager.instance.enemies.Add(this);

        // After the skills' own Start, which sets their first cooldown.
        Invoke("StartEnemySkills", 0f);
    }

    private void StartEnemySkills()
    {
        // A disabled skill is one that the tank drives itself (ChargeBoss's charge and mines).
        foreach (BaseSkill skill in GetComponents<BaseSkill>())
        {
            if (skill.isEnemy && skill.enabled)
                skill.StartCoroutine("EnemySkillReload");
        }
    }

    public override void TakeDamage(int damage, BaseBullet bullet)
    {
        if (health <= 0)
            return;

        health -= damage;
        GameManager.instance.damageGiven += damage;

        if (health <= 0)
        {
            GameManager.instance.enemies.Remove(this);
            SuperWaveSpawner.killedEnemies++;
            SoundManager.instance.PlaySound(SoundManager.instance.tankExplosion);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// blind disorients, emp silences and roots, freeze roots, each for its duration; a longer
    /// later effect of the same kind extends it.
    /// </summary>
    public void AddStatusEffect(float duration, StatusEffect effect)
    {
        float endTime = Time.time + duration;
        if (effect == StatusEffect.blind)
        {
            blindEndTime = Mathf.Max(blindEndTime, endTime);
            if (!isDisoriented)
            {
                isDisoriented = true;
                Disorient();
            }
        }
        else if (effect == StatusEffect.emp)
        {
            empEndTime = Mathf.Max(empEndTime, endTime);
            isSilinced = true;
        }
        else
        {
            freezeEndTime = Mathf.Max(freezeEndTime, endTime);
        }

        if (effect != StatusEffect.blind && !isRooted)
        {
            isRooted = true;
            StopMovement();
        }

        // An Invoke, not a coroutine: Disorient may stop all of this tank's coroutines.
        Invoke("EndStatusEffects", duration);
    }

    private void EndStatusEffects()
    {
        float now = Time.time + 0.0001f;
        if (isSilinced && now >= empEndTime)
        {
            isSilinced = false;
        }
        if (isRooted && now >= empEndTime && now >= freezeEndTime)
        {
            isRooted = false;
            ContinueMovement();
        }
        if (isDisoriented && now >= blindEndTime)
        {
            isDisoriented = false;
            Disorient();
        }
    }

    /// <summary>
    /// Called when isDisoriented turns on and off.
    /// </summary>
    public virtual void Disorient()
    {
    }

    /// <summary>
    /// Drives to random points nearby while disoriented.
    /// </summary>
    protected IEnumerator RandomDisorientMovement()
    {
        while (isDisoriented)
        {
            if (!isRooted && agent.enabled)
            {
                Vector2 random = Random.insideUnitCircle * 5f;
                agent.SetDestination(transform.position + new Vector3(random.x, 0f, random.y));
            }
            yield return new WaitForSeconds(Random.Range(1f, 2f));
        }
    }

    protected void StopMovement()
    {
        if (agent.enabled)
        {
            agent.isStopped = true;
            agent.velocity = Vector3.zero;
        }
    }

    protected void ContinueMovement()
    {
        if (agent.enabled)
            agent.isStopped = false;
    }
}
