using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// The shots' jobs. Each shot is a prefab made the way a scene holds it, fired in a level whose
/// GameManager has made the hero at the origin.
/// </summary>
public class ShotsTests : WorldTest
{
    HeroTank hero;

    public ShotsTests()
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
        heroPrefab.heroParams = new HeroParams { health = 100 };
        new GameObject("HeroTanksManager").AddComponent<HeroTanksManager>().tanks = new[] { new TankInfo { id = "t1", prefab = heroPrefab.gameObject } };
        new GameObject("PlayerManager").AddComponent<PlayerManager>().garage.selectedPlayTankId = "t1";
        new GameObject("GameManager").AddComponent<GameManager>();
        hero = GameManager.instance.hero;
        Engine.Step();
    }

    // A tank body: tag, layer and a 2x2x2 box. Its attackRadius is 0, so the hero never fires.
    static T Tank<T>(string tag, string layer) where T : BaseTank
    {
        GameObject go = Engine.CreatePrefab(tag);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        T tank = go.AddComponent<T>();
        tank.attackRadius = 0f;
        return tank;
    }

    static EnemyTank Enemy(float x, float z)
    {
        EnemyTank prefab = Tank<EnemyTank>("Enemy", "Enemies");
        prefab.agent = prefab.gameObject.AddComponent<NavMeshAgent>();
        return Object.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.identity);
    }

    // An obstacle on the Default layer, across the z axis.
    static void Wall(float z)
    {
        GameObject go = new GameObject("Wall");
        go.transform.position = new Vector3(0, 0, z);
        go.AddComponent<BoxCollider>().size = new Vector3(10, 4, 1);
    }

    // A shot prefab with a Rigidbody without gravity, an explosion effect and, unless trigger is
    // null, a small sphere collider.
    static T Shot<T>(string layer, bool? trigger = true) where T : BaseBullet
    {
        GameObject go = Engine.CreatePrefab(typeof(T).Name);
        go.layer = LayerMask.NameToLayer(layer);
        if (trigger != null)
        {
            SphereCollider col = go.AddComponent<SphereCollider>();
            col.radius = 0.1f;
            col.isTrigger = trigger.Value;
        }
        T shot = go.AddComponent<T>();
        shot.m_rb = go.GetComponent<Rigidbody>();
        shot.m_rb.useGravity = false;
        shot.explosionFX = Engine.CreatePrefab("FX").AddComponent<ParticleSystem>();
        shot.damage = 10;
        shot.startSpeed = 10f;
        shot.radiusAttack = 30f;
        return shot;
    }

    static T Fire<T>(T prefab, float x, float y, float z, Vector3 forward) where T : BaseBullet
    {
        return Object.Instantiate(prefab, new Vector3(x, y, z), Quaternion.LookRotation(forward));
    }

    [Fact]
    public void BaseBulletHitsEnemiesSparesTheBarredHeroAndStopsOnOtherThings()
    {
        EnemyTank enemy = Enemy(0, 5);
        BaseBullet shot = Fire(Shot<BaseBullet>("BulletHero"), 0, 0, 1.5f, Vector3.forward);
        Engine.Run(0.5f);
        Assert.Equal(90, enemy.health);
        Assert.True(shot == null);

        hero.heroParams.isReflectBarrier = true;
        Wall(-5);
        shot = Fire(Shot<BaseBullet>("EnemyBullets"), 0, 0, 3, -Vector3.forward);
        Engine.Run(0.5f);
        Assert.False(shot == null);
        Assert.Equal(100f, hero.GetCurrentHealth());
        Engine.Run(0.4f);
        Assert.True(shot == null);
    }

    [Fact]
    public void ArtilleryStrikeDamagesAfterItsTelegraph()
    {
        ArtilleryStrike prefab = Shot<ArtilleryStrike>("EnemyBullets", null);
        prefab.telegraphTiming = 1f;
        prefab.damageRadius = 2f;
        prefab.artilleryStrikeFX = Engine.CreatePrefab("StrikeFX").transform;
        typeof(ArtilleryStrike).GetField("mask", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(prefab, (LayerMask)GameManager.heroLayer);
        ArtilleryStrike strike = Fire(prefab, 2, 0, 1, Vector3.forward);
        Engine.Run(0.9f);
        Assert.Equal(100f, hero.GetCurrentHealth());
        Engine.Run(0.2f);
        Assert.Equal(90f, hero.GetCurrentHealth());
        Engine.Run(0.5f);
        Assert.True(strike == null);
    }

    [Fact]
    public void BulletTargetAndTargetBulletHomeOnAFlatCourse()
    {
        EnemyTank enemy = Enemy(8, 3);
        BulletTarget bulletTarget = Fire(Shot<BulletTarget>("EnemyBullets", false), 6, 0.5f, 8, -Vector3.forward);
        TargetBullet targetBullet = Fire(Shot<TargetBullet>("BulletHero"), 0, 0.5f, 2, Vector3.forward);
        targetBullet.SetTarget(enemy.transform);
        Engine.Run(0.3f);
        Assert.Equal(0.5f, bulletTarget.transform.position.y);
        Assert.Equal(0.5f, targetBullet.transform.position.y);
        Assert.InRange(bulletTarget.transform.position.magnitude, 6f, 8f);
        Engine.Run(1f);
        Assert.Equal(90f, hero.GetCurrentHealth());
        Assert.Equal(90, enemy.health);
        Assert.True(bulletTarget == null && targetBullet == null);
    }

    [Fact]
    public void EnemyHomingMissileSteersThroughTheBarrierIntoTheHero()
    {
        GameObject barrier = new GameObject("Barrier");
        barrier.tag = "ReflectBarrier";
        barrier.AddComponent<SphereCollider>().radius = 3f;
        barrier.GetComponent<SphereCollider>().isTrigger = true;
        EnemyHomingMissile prefab = Shot<EnemyHomingMissile>("EnemyBullets");
        prefab.startSpeed = 5f;
        prefab.maxSpeed = 10f;
        prefab.aoeRadius = 1.5f;
        prefab.engine = new GameObject("Engine").transform;
        prefab.engine.SetParent(prefab.transform);
        prefab.engineFire = prefab.engine.gameObject.AddComponent<ParticleSystem>();
        EnemyHomingMissile missile = Fire(prefab, 2, 1, -6, Vector3.forward);
        Assert.True(Engine.RunUntil(() => missile == null, 2f));
        Assert.Equal(90f, hero.GetCurrentHealth());
    }

    [Fact]
    public void ExplosionBulletAndTimeDelayGrenadeHurtEnemiesAround()
    {
        EnemyTank hit = Enemy(0, 6), near = Enemy(3, 6), far = Enemy(0, 12);
        ExplosionBullet bullet = Shot<ExplosionBullet>("BulletHero");
        bullet.explosionRadius = 3f;
        Fire(bullet, 0, 0, 1.5f, Vector3.forward);
        TimeDelayGrenade grenade = Shot<TimeDelayGrenade>("BulletHero", false);
        grenade.aoeRadius = 2f;
        grenade.timer = 1f;
        grenade = Fire(grenade, 0, 0, 10, Vector3.forward);
        Engine.Run(0.9f);
        Assert.Equal(new[] { 80, 90, 100 }, new[] { hit.health, near.health, far.health });
        Assert.False(grenade == null);
        Engine.Run(0.2f);
        Assert.Equal(new[] { 80, 90, 90 }, new[] { hit.health, near.health, far.health });
        Assert.True(grenade == null);
    }

    [Fact]
    public void GaussBulletBeamStopsAtTheFirstWall()
    {
        EnemyTank first = Enemy(0, 5), second = Enemy(0, 10), behind = Enemy(0, 20);
        Wall(15);
        GaussBullet prefab = Shot<GaussBullet>("BulletHero", null);
        prefab.rayHitLayer = LayerMask.GetMask("Default");
        prefab.lineRenderer = prefab.gameObject.AddComponent<LineRenderer>();
        GaussBullet gauss = Fire(prefab, 0, 0, 1.5f, Vector3.forward);
        Engine.Step();
        Assert.Equal(new[] { 90, 90, 100 }, new[] { first.health, second.health, behind.health });
        Assert.Equal(13f, gauss.lineRenderer.GetPosition(1).z, 2);
    }

    [Fact]
    public void GravityBulletFallsAfterItsRange()
    {
        GravityBullet prefab = Shot<GravityBullet>("BulletHero");
        prefab.radiusAttack = 5f;
        GravityBullet bullet = Fire(prefab, 0, 1, 1.5f, Vector3.forward);
        Engine.Run(0.45f);
        Assert.Equal(1f, bullet.transform.position.y);
        Engine.Run(1f);
        Assert.True(bullet.transform.position.y < 0f);
    }

    [Fact]
    public void HomingMissileFindsTheEnemyAheadAndExplodes()
    {
        EnemyTank chosen = Enemy(3, 9), other = Enemy(-4, 4);
        HomingMissile prefab = Shot<HomingMissile>("BulletHero");
        prefab.maxSpeed = 10f;
        HomingMissile missile = Fire(prefab, 0, 1, 1.5f, Vector3.forward);
        Assert.True(Engine.RunUntil(() => missile == null, 2.9f));
        Assert.Equal(90, chosen.health);
        Assert.Equal(100, other.health);
    }

    [Fact]
    public void MineArmsThenHurtsEnemiesOrTheHero()
    {
        EnemyTank enemy = Enemy(5, 0);
        hero.heroParams.koefAttackDamage = 2f;
        Mine prefab = Shot<Mine>("BulletHero");
        prefab.GetComponent<SphereCollider>().radius = 0.5f;
        prefab.GetComponent<SphereCollider>().enabled = false;
        Mine onEnemy = Fire(prefab, 5, 0, 0, Vector3.forward), onHero = Fire(prefab, 0, 0, 0, Vector3.forward);
        Engine.Run(0.4f);
        Assert.Equal(100, enemy.health);
        Engine.Run(0.2f);
        Assert.Equal(80, enemy.health);
        Assert.Equal(90f, hero.GetCurrentHealth());
        Assert.True(onEnemy == null && onHero == null);
    }

    [Fact]
    public void PiercerBulletPassesThroughTheHeroAndStopsAtAWall()
    {
        Wall(5);
        PiercerBullet prefab = Shot<PiercerBullet>("EnemyBullets");
        prefab.col = prefab.GetComponent<Collider>();
        PiercerBullet bullet = Fire(prefab, 0, 0, -5, Vector3.forward);
        Engine.Run(0.8f);
        Assert.Equal(90f, hero.GetCurrentHealth());
        Engine.Run(0.3f);
        Vector3 stopped = bullet.transform.position;
        Assert.InRange(stopped.z, 4.3f, 4.7f);
        Engine.Run(0.5f);
        Assert.Equal(stopped, bullet.transform.position);
        Assert.False(bullet.col.enabled);
    }
}
