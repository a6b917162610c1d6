using System.Collections;
using UnityEngine;

/// <summary>
/// What the hero and the enemies share: gun, body, shot, sound and damage.
/// </summary>
public abstract class BaseTank : BaseGameElement
{
    public Transform turret;
    public Transform spawnerBulletTransform;
    public Rigidbody rigidBody;
    public BaseBullet bulletPrefab;
    public float reloadDuration = 1f;
    public ParticleSystem shootFX;
    public AudioSource soundSource;
    public AudioClip shootSound;
    [Range(0, 1)]
    public float soundVolume = 1f;
    public float attackRadius = 10f;

    /// <summary>
    /// Velocity measured from how far the tank moved in the last physics step.
    /// </summary>
    [HideInInspector] public Vector3 realVelocity;
    private Vector3 lastPosition;
    private bool isMeasured;

    public abstract void TakeDamage(int damage, BaseBullet bullet);

    /// <summary>
    /// Deals dps per second, in a hit every interval, for duration seconds. It runs on the
    /// GameManager, so that the tank stopping its own coroutines (Disorient) doesn't end it.
    /// </summary>
    public void AddDoT(int dps, float duration, float interval)
    {
        GameManager.instance.StartCoroutine(DoT(dps, duration, interval));
    }

    private IEnumerator DoT(int dps, float duration, float interval)
    {
        for (float time = interval; time <= duration + 0.0001f; time += interval)
        {
            yield return new WaitForSeconds(interval);
            if (this == null)
                yield break;
            TakeDamage(Mathf.RoundToInt(dps * interval), null);
        }
    }

    public override void UpdateFrame()
    {
    }

    public override void FixedUpdateFrame()
    {
        if (isMeasured)
        {
            realVelocity = (transform.position - lastPosition) / Time.fixedDeltaTime;
        }
        lastPosition = transform.position;
        isMeasured = true;
    }
}
