using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// The enemies' jobs: each enemy a prefab made as a level scene holds it, the hero made by GameManager.
/// </summary>
public class EnemiesTests : WorldTest
{
    HeroTank hero;

    public EnemiesTests()
    {
        SoundManager soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
        soundManager._sound = soundManager.gameObject.AddComponent<AudioSource>();

        HeroTank heroPrefab = Tank<HeroTank>("Hero", "Hero");
        heroPrefab.rigidBody = heroPrefab.gameObject.AddComponent<Rigidbody>();
        heroPrefab.rigidBody.useGravity = false;
        heroPrefab.heroParams = new HeroParams { health = 1000, moveSpeed = 10f };
        new GameObject("HeroTanksManager").AddComponent<HeroTanksManager>().tanks = new[] { new TankInfo { id = "t1", prefab = heroPrefab.gameObject } };
        new GameObject("PlayerManager").AddComponent<PlayerManager>().garage.selectedPlayTankId = "t1";
        new GameObject("GameManager").AddComponent<GameManager>().empElectrizedFX = Engine.CreatePrefab("FX").AddComponent<ParticleSystem>();
        hero = GameManager.instance.hero;
        // Project settings: enemy shots touch neither each other nor the enemies.
        int shots = LayerMask.NameToLayer("EnemyBullets");
        Physics.IgnoreLayerCollision(shots, shots);
        Physics.IgnoreLayerCollision(shots, LayerMask.NameToLayer("Enemies"));
        Engine.Step();
    }

    // Private Inspector fields.
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static Transform Child(Transform parent, float z = 0f)
    {
        Transform t = new GameObject("Part").transform;
        t.SetParent(parent);
        t.localPosition = new Vector3(0, 0, z);
        return t;
    }

    // A 2x2x2 body with a turret and its gun 1.5 ahead; attackRadius 0 keeps the hero from firing.
    static T Tank<T>(string tag, string layer) where T : BaseTank
    {
        GameObject go = Engine.CreatePrefab(tag);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        T tank = go.AddComponent<T>();
        tank.turret = Child(go.transform);
        tank.spawnerBulletTransform = Child(tank.turret, 1.5f);
        tank.shootFX = go.AddComponent<ParticleSystem>();
        tank.soundSource = go.AddComponent<AudioSource>();
        tank.attackRadius = 0f;
        return tank;
    }

    static T Enemy<T>() where T : EnemyTank
    {
        T enemy = Tank<T>("Enemy", "Enemies");
        enemy.agent = enemy.gameObject.AddComponent<NavMeshAgent>();
        enemy.agent.speed = 5f;
        enemy.attackRadius = 15f;
        enemy.bulletPrefab = Shot<BaseBullet>();
        return enemy;
    }

    static T Shot<T>() where T : BaseBullet
    {
        GameObject go = Engine.CreatePrefab(typeof(T).Name);
        go.layer = LayerMask.NameToLayer("EnemyBullets");
        go.AddComponent<SphereCollider>().isTrigger = true;
        T shot = go.AddComponent<T>();
        shot.m_rb = go.GetComponent<Rigidbody>();
        shot.m_rb.useGravity = false;
        shot.startSpeed = 10f;
        return shot;
    }

    // Lands 1 s after it is placed and hurts the hero within 3.
    static ArtilleryStrike Strike()
    {
        ArtilleryStrike strike = Shot<ArtilleryStrike>();
        strike.telegraphTiming = 1f;
        strike.damageRadius = 3f;
        strike.artilleryStrikeFX = Engine.CreatePrefab("FX").transform;
        Set(strike, "mask", (LayerMask)GameManager.heroLayer);
        return strike;
    }

    static ArtemisTankEnemy Artemis()
    {
        ArtemisTankEnemy artemis = Enemy<ArtemisTankEnemy>();
        artemis.minAttackRaduis = 6f;
        artemis.gunDeploymentTime = 0.5f;
        artemis.runawaySpeed = 8f;
        artemis.animator = artemis.gameObject.AddComponent<Animator>();
        artemis.wheels = new[] { Child(artemis.transform), Child(artemis.transform) };
        artemis.gunCarriage = Child(artemis.transform);
        artemis.shellContainer = Child(artemis.gunCarriage);
        artemis.shellPrefab = Engine.CreatePrefab("Shell").AddComponent<Rigidbody>();
        artemis.bulletPrefab = Strike();
        return artemis;
    }

    // Dashes 10 every 3 s, then lays 3 mines; shells from the centre every 6 s. It drives these
    // skills itself, so the scene holds them disabled.
    static ChargeBoss Boss()
    {
        ChargeBoss boss = Enemy<ChargeBoss>();
        boss.shotgunBulletPrefab = Shot<BaseBullet>();
        PowerChargeSkill charge = boss.chargeSkill = boss.gameObject.AddComponent<PowerChargeSkill>();
        charge.isEnemy = true;
        charge.enabled = false;
        charge.cooldown = 3f;
        charge.chargeDistance = 10f;
        charge.stunDuration = 1;
        charge.enemyTelegraphSprite = Child(boss.transform, 3f).gameObject;
        charge.enemyTelegraphSprite.SetActive(false);
        GameObject ejector = Engine.CreatePrefab("Ejector");
        ejector.layer = LayerMask.NameToLayer("Enemies");
        ejector.AddComponent<SphereCollider>().isTrigger = true;
        ejector.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        charge.ejectorPrefab = ejector.AddComponent<PowerChargeEjector>();
        MineSkill mines = boss.gameObject.AddComponent<MineSkill>();
        mines.isEnemy = true;
        mines.enabled = false;
        mines.minePrefab = Shot<Mine>();
        mines.minePrefab.GetComponent<SphereCollider>().enabled = false;
        Set(boss, "minesSkill", mines);
        Set(boss, "chargeInRowCount", 1);
        Set(boss, "artBullet", Strike());
        Set(boss, "artilleryCooldown", 6f);
        return boss;
    }

    static T[] All<T>() where T : Object
    {
        return Object.FindObjectsOfType<T>();
    }

    float Distance(EnemyTank enemy)
    {
        return Vector3.Distance(enemy.transform.position, hero.transform.position);
    }

    [Fact]
    public void ArtemisKeepsItsDistanceShellsAheadAndRunsWhenTooClose()
    {
        // It drives to the centre of the level first.
        hero.transform.position = new Vector3(0, 0, -25);
        ArtemisTankEnemy artemis = Object.Instantiate(Artemis(), new Vector3(0, 0, 10), Quaternion.Euler(0, 180, 0));
        Assert.True(Engine.RunUntil(() => artemis.animator.GetBool("deployGun"), 8f));
        Assert.InRange(Distance(artemis), 6f, 15f);
        Assert.True(Engine.RunUntil(() => hero.GetCurrentHealth() < 1000f, 3f));

        // Shells land where the moving hero will be.
        hero.joystickDir = Vector3.right;
        Assert.True(Engine.RunUntil(() => System.Array.Exists(All<ArtilleryStrike>(), s => s.transform.position.x > hero.transform.position.x + 1.5f), 2f));
        hero.joystickDir = Vector3.zero;

        hero.transform.position = artemis.transform.position + new Vector3(0, 0, -3);
        Assert.True(Engine.RunUntil(() => artemis.animator.GetBool("hideGun"), 2f));
        Assert.True(Engine.RunUntil(() => artemis.agent.speed == 8f && Distance(artemis) > 10f, 4f));
    }

    [Fact]
    public void ChargeBossShootsChargesWithMinesAndShellsFromTheCentre()
    {
        hero.transform.position = new Vector3(0, 0, -10);
        ChargeBoss boss = Object.Instantiate(Boss(), new Vector3(0, 0, 8), Quaternion.Euler(0, 180, 0));
        Assert.True(Engine.RunUntil(() => All<BaseBullet>().Length > 0, 3f));
        Assert.Equal(6, All<BaseBullet>().Length);

        Assert.True(Engine.RunUntil(() => boss.chargeSkill.enemyTelegraphSprite.activeSelf, 3f));
        Vector3 from = boss.transform.position;
        Assert.True(Engine.RunUntil(() => All<Mine>().Length == 3, 3f));
        Assert.True(Vector3.Distance(from, boss.transform.position) > 8f);
        Assert.False(hero.enabledMove);

        Assert.True(Engine.RunUntil(() => All<ArtilleryStrike>().Length > 0, 6f));
        Assert.True(boss.transform.position.magnitude <= 0.1f);
    }

    [Fact]
    public void BlindnessDisorientsEachEnemy()
    {
        hero.transform.position = new Vector3(0, 0, -25);
        ArtemisTankEnemy artemis = Object.Instantiate(Artemis(), Vector3.zero, Quaternion.Euler(0, 180, 0));
        Assert.True(Engine.RunUntil(() => All<ArtilleryStrike>().Length > 0, 9f));
        // Out of sight of the hero.
        DamageDealerEnemyTank dealer = Enemy<DamageDealerEnemyTank>();
        dealer.shotgunBulletPrefab = dealer.bulletPrefab;
        dealer = Object.Instantiate(dealer, new Vector3(40, 0, -25), Quaternion.identity);
        ChargeBoss boss = Object.Instantiate(Boss(), new Vector3(-40, 0, -25), Quaternion.identity);
        Engine.Step();
        foreach (EnemyTank enemy in new EnemyTank[] { artemis, dealer, boss })
            enemy.AddStatusEffect(4f, EnemyTank.StatusEffect.blind);
        Assert.True(artemis.animator.GetBool("hideGun"));

        // Blind, the two fire along their barrels, and no shell comes.
        Engine.Run(1.6f);
        float health = hero.GetCurrentHealth();
        Engine.Run(2.2f);
        Assert.Equal(health, hero.GetCurrentHealth());
        Assert.Contains(All<BaseBullet>(), b => b.transform.position.x > 20f);
        Assert.Contains(All<BaseBullet>(), b => b.transform.position.x < -20f);

        // Out of its range of 15, it closes in before it shells again.
        hero.transform.position = artemis.transform.position + new Vector3(0, 0, -18);
        Assert.True(Engine.RunUntil(() => All<ArtilleryStrike>().Length > 0, 5f));
        Assert.InRange(Distance(artemis), 6f, 15f);
        // The boss's own cooldowns run again: it goes to shell from the centre.
        Assert.True(Engine.RunUntil(() => boss.transform.position.magnitude <= 0.1f, 20f));
    }
}
