/*
 * Runs the player's tank each frame. UpdateFrame gives the first two skills to the menu's buttons
 * once that menu exists, then fires at the closest enemy whenever the reload timer allows.
 * FixedUpdateFrame sets the body's velocity from joystickDir. enabledMove and enabledAttack are
 * shared switches: death and the emp effect turn both off, and RemoveEffect turns them back on
 * only while the hero lives. Start must run before any firing, since it fixes the base reload
 * time.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The player's tank: drives by the joystick, fires at the nearest enemy in range, takes damage
/// through its shield and gives its skills to the skill buttons.
/// </summary>
public class HeroTank : BaseTank
{
    public enum StatusEffect { emp }

    public HeroParams heroParams;
    public Material initialMat;

    [HideInInspector] public Vector3 joystickDir;
    [HideInInspector] public bool isJoystickActive;
    [HideInInspector] public bool enabledMove = true;
    [HideInInspector] public bool enabledAttack = true;
    [HideInInspector] public float koefIncomeDamage = 1f;

    private float currentHealth;
    private float startReloadDuration;
    private float nextShootTime;
    private MenuInGame menuInGame;

    void Start()
    {
        // Health is a float, so IncCurrentHealth can add fractional amounts.
        currentHealth = heroParams.health;
        startReloadDuration = reloadDuration;
        // startReloadDuration is taken once, so RefreshReloadDuration always divides that base
        // value: 0.3 s at attackSpeed 2 gives 0.15 s.
        RefreshReloadDuration();
    }

    public override void UpdateFrame()
    {
        // The in-game menu scene may load after the level, so the skills go to its buttons once
        // it is there.
        if (!menuInGame)
        {
            menuInGame = FindObjectOfType<MenuInGame>();
            if (menuInGame)
            {
                BaseSkill[] skills = GetComponents<BaseSkill>();
                // Skills are assigned in GetComponents order, and a missing skill sets null on its
                // button.
                menuInGame.buttonSkill1.GetComponent<ButtonWithSkill>().SetSkill(skills.Length > 0 ? skills[0] : null);
                menuInGame.buttonSkill2.GetComponent<ButtonWithSkill>().SetSkill(skills.Length > 1 ? skills[1] : null);
            }
        }

        if (enabledAttack && Time.time >= nextShootTime)
        {
            Transform target = GetClosestTarget();
            if (target)
            {
                // The timer restarts only when a shot is fired, so with no enemy in range the hero
                // fires as soon as one enters.
                nextShootTime = Time.time + reloadDuration;
                Shoot(target);
            }
        }
    }

    public override void FixedUpdateFrame()
    {
        base.FixedUpdateFrame();

        if (enabledMove)
        {
            // Velocity is overwritten every physics step while moving is enabled, and the length
            // of joystickDir scales the speed.
            rigidBody.velocity = joystickDir * heroParams.moveSpeed;
            if (joystickDir != Vector3.zero)
            {
                // A zero direction is skipped and the last facing is kept, since LookRotation
                // needs a non-zero vector.
                rigidBody.rotation = Quaternion.LookRotation(joystickDir);
            }
        }
    }

    private void Shoot(Transform target)
    {
        Vector3 heading = target.position - turret.position;
        // The heading is flattened so the turret only turns about the vertical axis.
        heading.y = 0f;
        Quaternion rotation = Quaternion.LookRotation(heading);
        turret.rotation = rotation;

        BaseBullet bullet = Instantiate(bulletPrefab, spawnerBulletTransform.position, rotation);
        // Damage is scaled on the spawned copy, so the prefab keeps its base value.
        bullet.damage = heroParams.CalculateDamage(bullet.damage);
        if (bullet is TargetBullet targetBullet)
            targetBullet.SetTarget(target);

        if (shootFX)
            shootFX.Play();
        if (soundSource && !SoundManager.instance._sound.mute)
            soundSource.PlayOneShot(shootSound, soundVolume);
    }

    /// <summary>
    /// The nearest enemy within attackRadius, or null.
    /// </summary>
    public Transform GetClosestTarget()
    {
        EnemyTank closest = GameManager.instance.GetClosestEnemy(transform.position, attackRadius);
        return closest ? closest.transform : null;
    }

    public override void TakeDamage(int damage, BaseBullet bullet)
    {
        if (!GameManager.isHeroAlive || heroParams.isImmortal)
            return;

        // For example, 20 damage at koefIncomeDamage 0.5 becomes 10; a shield of 4 absorbs 4, and
        // health loses 6.
        damage = Mathf.RoundToInt(damage * koefIncomeDamage);

        // The energy shield takes what it can before the health does.
        int absorbed = Mathf.Min(heroParams.energyShield, damage);
        heroParams.energyShield -= absorbed;
        currentHealth -= damage - absorbed;

        if (currentHealth <= 0)
        {
            currentHealth = 0;
            GameManager.isHeroAlive = false;
            enabledMove = false;
            enabledAttack = false;
            rigidBody.velocity = Vector3.zero;
            FindObjectOfType<MenuInGame>().ShowGameOver();
        }
    }

    public float GetCurrentHealth()
    {
        return currentHealth;
    }

    public int GetMaxHealth()
    {
        return heroParams.health;
    }

    public void IncCurrentHealth(float value)
    {
        // Healing is capped at the maximum, so 290 + 20 gives 300 when the maximum is 300.
        currentHealth = Mathf.Min(currentHealth + value, GetMaxHealth());
    }

    public void RefreshReloadDuration()
    {
        reloadDuration = startReloadDuration / heroParams.attackSpeed;
    }

    /// <summary>
    /// emp: no driving and no firing for the duration.
    /// </summary>
    public void SetEffect(StatusEffect effect, float duration)
    {
        enabledMove = false;
        enabledAttack = false;
        // Velocity is zeroed here because FixedUpdateFrame stops writing it while enabledMove is
        // false.
        rigidBody.velocity = Vector3.zero;
        Invoke("RemoveEffect", duration);
    }

    private void RemoveEffect()
    {
        // After death the hero stays disabled.
        if (!GameManager.isHeroAlive)
            return;
        enabledMove = true;
        enabledAttack = true;
    }

    public void ReplaceTankMaterialWithTimer(Material mat, float duration)
    {
        StartCoroutine(ReplaceTankMaterial(mat, duration));
    }

    private IEnumerator ReplaceTankMaterial(Material mat, float duration)
    {
        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer r in renderers)
            r.sharedMaterial = mat;
        yield return new WaitForSeconds(duration);
        // Every renderer gets initialMat back, whatever material it had before.
        foreach (MeshRenderer r in renderers)
            r.sharedMaterial = initialMat;
    }

    public void AddFXWithTimer(ParticleSystem fx, Transform parent, float duration)
    {
        ParticleSystem copy = Instantiate(fx, parent);
        copy.Play();
        Destroy(copy.gameObject, duration);
    }
}
