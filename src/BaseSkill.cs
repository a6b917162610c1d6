/*
 * Base for all skills. Activate gates a cast on readiness and on the hero being alive, passes the
 * 2D input to the overridable SkillMain as an XZ vector, then schedules ReadyToUse after cooldown.
 * Enemy skills bypass the gating and the cooldown timer. ResetCooldown cancels any pending timer
 * and makes the skill usable at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseSkill : MonoBehaviour
{
    public float cooldown = 1f;
    public bool isReady = true;

    public string title;
    public string description;

    public Sprite icon;
    public Sprite iconLarge;

    [Range(0, 1)]
    [SerializeField]
    protected float soundVolume = 1f;
    [SerializeField]
    protected AudioClip skillSound;
    public Sprite telegraphSprite;

    public TypeActivateSkill typeActivate;

    public bool isEnemy;
    float reloadTime;

    void Start ()
    {
        reloadTime = cooldown;
    }

    /// <summary>
    /// Counts reloadTime down each frame; whenever it reaches zero, it casts with a zero direction
    /// and restarts the countdown from cooldown.
    /// </summary>
    IEnumerator EnemySkillReload()
    {
        while (true)
        {
            reloadTime -= Time.deltaTime;
            if (reloadTime <= 0)
            {
                Activate(Vector2.zero);
                reloadTime = cooldown;
            }
            yield return null;
        }
    }

    public bool Activate(Vector2 distance2)
    {
        if (!isEnemy)
        {
            if (!isReady || !GameManager.isHeroAlive)
            {
                return false;
            }

            // Drops any pending ReadyToUse so the cooldown queued below is the only one.
            if (IsInvoking("ReadyToUse"))
            {
                CancelInvoke("ReadyToUse");
            }

            // The input's y becomes world z; e.g. (1, 2) becomes (1, 0, 2).
            Vector3 distance3d = new Vector3(distance2.x, 0f, distance2.y);
            SkillMain(distance3d);

            isReady = false;
            // isReady stays false until this timer fires.
            Invoke("ReadyToUse", cooldown);
        }
        else
        {
            Vector3 distance3d = new Vector3(distance2.x, 0f, distance2.y);
            SkillMain(distance3d);
        }

        // Returns false only when a hero skill is not ready or the hero is dead.
        return true;
    }

    public virtual void SkillMain(Vector3 distance)
    {
        
    }

    public void ResetCooldown()
    {
        if (IsInvoking("ReadyToUse"))
        {
            CancelInvoke("ReadyToUse");
        }
        ReadyToUse();
    }

    /// <summary>
    /// Virtual so subclasses can react when the cooldown ends.
    /// </summary>
    public virtual void ReadyToUse()
    {
        isReady = true;
    }
}
