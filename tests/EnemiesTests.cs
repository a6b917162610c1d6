using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// The enemies' jobs: each enemy is a prefab made the way a level scene holds it, in a level
/// whose GameManager has made the hero at the origin.
/// </summary>
public class EnemiesTests : WorldTest
{
    HeroTank hero;

    public EnemiesTests()
    {
        GameObject sound = new GameObject("SoundManager");
        sound.SetActive(false);
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        soundManager._music = sound.AddComponent<AudioSource>();
        soundManager._sound = sound.AddComponent<AudioSource>();
        sound.SetActive(true);

        HeroTank heroPrefab = Tank<HeroTank>("Hero", "Hero");
        heroPrefab.rigidBody = heroPrefab.gameObject.AddComponent<Rigidbody>();
        heroPrefab.rigidBody.useGravity = false;
        heroPrefab.heroParams = new HeroParams { health = 1000, moveSpeed = 10f };
        new GameObject("HeroTanksManager").AddComponent<HeroTanksManager>().tanks = new[] { new TankInfo { id = "t1", prefab = heroPrefab.gameObject } };
        new GameObject("PlayerManager").AddComponent<PlayerManager>().garage.selectedPlayTankId = "t1";
        new GameObject("GameManager").AddComponent<GameManager>();
        hero = GameManager.instance.hero;
        GameManager.instance.empElectrizedFX = Engine.CreatePrefab("EmpFX").AddComponent<ParticleSystem>();
        // The project's settings: enemy shots touch neither each other nor the enemies.
        int shots = LayerMask.NameToLayer("EnemyBullets");
        Physics.IgnoreLayerCollision(shots, shots);
        Physics.IgnoreLayerCollision(shots, LayerMask.NameToLayer("Enemies"));
        Engine.Step();
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static Transform Child(string name, Transform parent, Vector3 at)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent);
        t.localPosition = at;
        return t;
    }

    // A tank body: tag, layer, a 2x2x2 box, a turret with the gun 1.5 ahead, sound and shot effect.
    // The hero's attackRadius is 0, so it never fires.
    static T Tank<T>(string tag, string layer) where T : BaseTank
    {
        GameObject go = Engine.CreatePrefab(tag);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        T tank = go.AddComponent<T>();
        tank.turret = Child("Turret", go.transform, Vector3.zero);
        tank.spawnerBulletTransform = Child("Gun", tank.turret, new Vector3(0, 0, 1.5f));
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
        enemy.turretRotationSpeed = 360f;
        enemy.reloadDuration = 1f;
        return enemy;
    }

    static T Shot<T>(string layer) where T : BaseBullet
    {
        GameObject go = Engine.CreatePrefab(typeof(T).Name);
        go.layer = LayerMask.NameToLayer(layer);
        SphereCollider col = go.AddComponent<SphereCollider>();
        col.radius = 0.1f;
        col.isTrigger = true;
        T shot = go.AddComponent<T>();
        shot.m_rb = go.GetComponent<Rigidbody>();
        shot.m_rb.useGravity = false;
        shot.damage = 10;
        shot.startSpeed = 10f;
        return shot;
    }

    // Lands 1 s after it is placed and hurts the hero within 3.
    static ArtilleryStrike Strike()
    {
        ArtilleryStrike strike = Shot<ArtilleryStrike>("EnemyBullets");
        strike.m_rb.isKinematic = true;
        strike.telegraphTiming = 1f;
        strike.damageRadius = 3f;
        strike.artilleryStrikeFX = Engine.CreatePrefab("StrikeFX").transform;
        Set(strike, "mask", (LayerMask)GameManager.heroLayer);
        return strike;
    }

    static DamageDealerEnemyTank Dealer()
    {
        DamageDealerEnemyTank dealer = Enemy<DamageDealerEnemyTank>();
        dealer.bulletPrefab = Shot<BaseBullet>("EnemyBullets");
        dealer.shotgunBulletPrefab = Shot<BaseBullet>("EnemyBullets");
        return dealer;
    }

    static ArtemisTankEnemy Artemis()
    {
        ArtemisTankEnemy artemis = Enemy<ArtemisTankEnemy>();
        artemis.minAttackRaduis = 6f;
        artemis.gunDeploymentTime = 0.5f;
        artemis.runawaySpeed = 8f;
        artemis.animator = artemis.gameObject.AddComponent<Animator>();
        artemis.wheels = new[] { Child("Wheels1", artemis.transform, Vector3.zero), Child("Wheels2", artemis.transform, Vector3.zero) };
        artemis.gunCarriage = Child("GunCarriage", artemis.transform, Vector3.zero);
        artemis.shellContainer = Child("Shells", artemis.gunCarriage, Vector3.up);
        artemis.shellPrefab = Engine.CreatePrefab("Shell").AddComponent<Rigidbody>();
        artemis.bulletPrefab = Strike();
        return artemis;
    }

    // Dashes 10 after its cooldown of 3 with a 1 s telegraph, lays 3 mines, and shells from the
    // centre every 6 s. It drives its skills itself, so they are held disabled.
    static ChargeBoss Boss()
    {
        ChargeBoss boss = Enemy<ChargeBoss>();
        boss.bulletPrefab = Shot<BaseBullet>("EnemyBullets");
        boss.shotgunBulletPrefab = Shot<BaseBullet>("EnemyBullets");
        PowerChargeSkill charge = boss.chargeSkill = boss.gameObject.AddComponent<PowerChargeSkill>();
        charge.isEnemy = true;
        charge.enabled = false;
        charge.cooldown = 3f;
        charge.chargeDistance = 10f;
        charge.damage = 20;
        charge.stunDuration = 1;
        charge.obstacles = LayerMask.GetMask("Default");
        charge.enemyTelegraphSprite = Child("Telegraph", boss.transform, new Vector3(0, 0, 3)).gameObject;
        charge.enemyTelegraphSprite.SetActive(false);
        GameObject ejector = Engine.CreatePrefab("Ejector");
        ejector.layer = LayerMask.NameToLayer("Enemies");
        ejector.AddComponent<SphereCollider>().isTrigger = true;
        ejector.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        charge.ejectorPrefab = ejector.AddComponent<PowerChargeEjector>();
        MineSkill mines = boss.gameObject.AddComponent<MineSkill>();
        mines.isEnemy = true;
        mines.enabled = false;
        mines.minePrefab = Shot<Mine>("EnemyBullets");
        mines.minePrefab.m_rb.isKinematic = true;
        mines.minePrefab.GetComponent<SphereCollider>().enabled = false;
        Set(boss, "minesSkill", mines);
        Set(boss, "chargeInRowCount", 1);
        Set(boss, "artBullet", Strike());
        Set(boss, "artilleryCooldown", 6f);
        return boss;
    }

    float Health()
    {
        return hero.GetCurrentHealth();
    }

    float Distance(Component enemy)
    {
        return Vector3.Distance(enemy.transform.position, hero.transform.position);
    }

    [Fact]
    public void ArtemisKeepsItsDistanceShellsAheadAndRunsWhenTooClose()
    {
        // At first it drives to the centre of the level.
        hero.transform.position = new Vector3(0, 0, -25);
        ArtemisTankEnemy artemis = Object.Instantiate(Artemis(), new Vector3(0, 0, 10), Quaternion.Euler(0, 180, 0));
        Assert.True(Engine.RunUntil(() => artemis.animator.GetBool("deployGun"), 8f));
        Assert.InRange(Distance(artemis), 6f, 15f);

        Assert.True(Engine.RunUntil(() => Health() < 1000f, 3f));

        // Shells land where the moving hero will be.
        hero.joystickDir = Vector3.right;
        Assert.True(Engine.RunUntil(() => System.Array.Exists(Object.FindObjectsOfType<ArtilleryStrike>(), s => s.transform.position.x > hero.transform.position.x + 1.5f), 2f));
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
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<BaseBullet>(), 3f));
        Assert.Equal(6, Object.FindObjectsOfType<BaseBullet>().Length);

        Assert.True(Engine.RunUntil(() => boss.chargeSkill.enemyTelegraphSprite.activeSelf, 3f));
        Vector3 from = boss.transform.position;
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Mine>(), 3f));
        Assert.Equal(3, Object.FindObjectsOfType<Mine>().Length);
        Assert.True(Vector3.Distance(from, boss.transform.position) > 8f);
        Assert.False(hero.enabledMove);

        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<ArtilleryStrike>(), 6f));
        Assert.True(boss.transform.position.magnitude <= 0.1f);
    }

    [Fact]
    public void BlindnessDisorientsEachEnemy()
    {
        hero.transform.position = new Vector3(0, 0, -25);
        ArtemisTankEnemy artemis = Object.Instantiate(Artemis(), Vector3.zero, Quaternion.Euler(0, 180, 0));
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<ArtilleryStrike>(), 9f));
        // Out of sight, facing away from the hero.
        EnemyTank dealer = Object.Instantiate(Dealer(), new Vector3(40, 0, -25), Quaternion.Euler(0, 90, 0));
        EnemyTank boss = Object.Instantiate(Boss(), new Vector3(-40, 0, -25), Quaternion.Euler(0, -90, 0));
        Engine.Step();
        foreach (EnemyTank enemy in new[] { artemis, dealer, boss })
            enemy.AddStatusEffect(4f, EnemyTank.StatusEffect.blind);
        Assert.True(artemis.animator.GetBool("hideGun"));

        // Out of sight they fire blind along their barrels, and the gun stays hidden.
        Engine.Run(1.6f);
        float health = Health();
        Engine.Run(2.2f);
        Assert.Equal(health, Health());
        Assert.Contains(Object.FindObjectsOfType<BaseBullet>(), b => b.transform.position.x > 20f);
        Assert.Contains(Object.FindObjectsOfType<BaseBullet>(), b => b.transform.position.x < -20f);

        Assert.True(Engine.RunUntil(() => Health() < health, 5f));
    }

    [Fact]
    public void ChargeBossChargesAndShellsAgainAfterBlindness()
    {
        hero.transform.position = new Vector3(0, 0, -10);
        ChargeBoss boss = Object.Instantiate(Boss(), new Vector3(0, 0, 8), Quaternion.Euler(0, 180, 0));
        Engine.Step();
        boss.AddStatusEffect(1f, EnemyTank.StatusEffect.blind);
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<Mine>(), 8f));
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<ArtilleryStrike>(), 8f));
    }

    [Fact]
    public void ArtemisBlindedWhileDeployedKeepsItsRange()
    {
        hero.transform.position = new Vector3(0, 0, -25);
        ArtemisTankEnemy artemis = Object.Instantiate(Artemis(), Vector3.zero, Quaternion.Euler(0, 180, 0));
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<ArtilleryStrike>(), 9f));
        artemis.AddStatusEffect(2f, EnemyTank.StatusEffect.blind);
        Engine.Run(1.9f);
        // Out of its range of 15: it closes in before it shells again.
        hero.transform.position = artemis.transform.position + new Vector3(0, 0, -18);
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<ArtilleryStrike>(), 5f));
        Assert.InRange(Distance(artemis), 6f, 15f);
    }
}
