using System.Linq;
using Tanks.Complete;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

// The skills' jobs; the hero, made by GameManager, has the skill on its prefab.
public class SkillsTests : WorldTest
{
    HeroTank hero;

    static GameObject Prefab(string name, string layer = "Default")
    {
        GameObject go = Engine.CreatePrefab(name);
        go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    static T Fx<T>(string name) where T : Component
    {
        return Prefab(name).AddComponent<T>();
    }

    static T[] All<T>() where T : Object
    {
        return Object.FindObjectsOfType<T>();
    }

    static Transform Child(string name, Transform parent)
    {
        Transform child = new GameObject(name).transform;
        child.SetParent(parent);
        return child;
    }

    static void Trigger(GameObject go, float radius)
    {
        SphereCollider col = go.AddComponent<SphereCollider>();
        col.radius = radius;
        col.isTrigger = true;
    }

    T Level<T>(System.Action<T> setup = null) where T : BaseSkill
    {
        SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound._sound = sound.gameObject.AddComponent<AudioSource>();

        GameObject go = Prefab("Hero", "Hero");
        go.tag = "Hero";
        go.AddComponent<BoxCollider>();
        HeroTank prefab = go.AddComponent<HeroTank>();
        prefab.rigidBody = go.AddComponent<Rigidbody>();
        prefab.rigidBody.useGravity = false;
        prefab.heroParams = new HeroParams { health = 200 };
        prefab.initialMat = new Material((Shader)null);
        prefab.turret = Child("Turret", go.transform);
        prefab.turret.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        prefab.turret.gameObject.AddComponent<MeshRenderer>().sharedMaterial = prefab.initialMat;
        prefab.spawnerBulletTransform = prefab.turret;
        T skill = go.AddComponent<T>();
        setup?.Invoke(skill);

        new GameObject("HeroTanksManager").AddComponent<HeroTanksManager>().tanks = new[] { new TankInfo { id = "t1", prefab = go } };
        new GameObject("PlayerManager").AddComponent<PlayerManager>().garage.selectedPlayTankId = "t1";

        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.empMainFX = Prefab("EMP").transform;
        manager.empElectrizedFX = Fx<ParticleSystem>("Electrized");
        manager.invisibilityMat = new Material((Shader)null);
        hero = manager.hero;
        hero.enabledAttack = false;
        Engine.Step();
        return hero.GetComponent<T>();
    }

    // Its skills come before the tank on its object.
    static EnemyTank Enemy(Vector3 at, System.Action<GameObject> extras = null)
    {
        GameObject go = new GameObject("Enemy");
        go.tag = "Enemy";
        go.layer = LayerMask.NameToLayer("Enemies");
        go.transform.position = at;
        go.AddComponent<BoxCollider>();
        extras?.Invoke(go);
        EnemyTank enemy = go.AddComponent<EnemyTank>();
        enemy.agent = go.AddComponent<NavMeshAgent>();
        return enemy;
    }

    static T Shot<T>(string layer, float speed = 0f) where T : BaseBullet
    {
        GameObject go = Prefab("Shot", layer);
        Trigger(go, 0.1f);
        T shot = go.AddComponent<T>();
        shot.m_rb = go.GetComponent<Rigidbody>();
        shot.m_rb.useGravity = false;
        shot.startSpeed = speed;
        return shot;
    }

    static void Charge(PowerChargeSkill skill, string layer)
    {
        GameObject go = Prefab("Ejector", layer);
        Trigger(go, 1.5f);
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        skill.ejectorPrefab = go.AddComponent<PowerChargeEjector>();
        skill.damage = 30;
        skill.stunDuration = 2;
        skill.chargeDistance = 10f;
        skill.obstacles = LayerMask.GetMask("Default");
    }

    static Turret TurretPrefab(string layer, string bulletLayer)
    {
        Turret turret = Fx<Turret>("Turret");
        turret.gameObject.layer = LayerMask.NameToLayer(layer);
        turret.turret = Child("Head", turret.transform);
        turret.spawnerBulletTransform = Child("Gun", turret.turret);
        turret.spawnerBulletTransform.localPosition = new Vector3(0, 0, 1.5f);
        turret.bulletPrefab = Shot<BaseBullet>(bulletLayer, 20f);
        return turret;
    }

    [Fact]
    public void AbsorbShieldGivesShieldForItsTime()
    {
        AbsorbShieldSkill skill = Level<AbsorbShieldSkill>(s =>
        {
            s.healthKoef = 0.25f;
            s.timeDuration = 2f;
            s.fxPrefab = Fx<StickToTarget>("ShieldFX").gameObject;
        });
        skill.Activate(Vector2.zero);
        Assert.Equal(50, hero.heroParams.energyShield);
        hero.transform.position = new Vector3(3, 0, 0);
        Engine.Step();
        Assert.Equal(hero.transform.position, All<StickToTarget>()[0].transform.position);
        Engine.Run(2f);
        Assert.Equal(0, hero.heroParams.energyShield);
        Assert.Empty(All<StickToTarget>());
    }

    [Fact]
    public void AirDropPutsBoxesNearTheHero()
    {
        AirDropSkill skill = Level<AirDropSkill>(s =>
        {
            s.dropBoxesCount = 3;
            s.dropBox = Fx<SphereCollider>("Box").transform;
        });
        skill.Activate(Vector2.zero);
        Assert.Equal(3, All<SphereCollider>().Length);
        Assert.All(All<SphereCollider>(), b => Assert.True(b.transform.position.y == 0f && b.transform.position.magnitude <= 20f));
    }

    [Fact]
    public void AirSupportSpreadsScaledMissiles()
    {
        AirSupportSkill skill = Level<AirSupportSkill>(s =>
        {
            s.missileCount = 5;
            s.airSupportSpawnerPrefab = Fx<AirSupportManager>("AirSupport");
            s.airSupportSpawnerPrefab.missilePrefab = Shot<BaseBullet>("BulletHero");
        });
        hero.heroParams.koefAttackDamage = 2f;
        skill.Activate(new Vector2(1, 0));
        Engine.Step();
        hero.heroParams.koefAttackDamage = 3f;
        Engine.Run(2.1f);
        BaseBullet[] missiles = All<BaseBullet>();
        Assert.Equal(new[] { -7, -4, -1, 2, 5 }, missiles.Select(m => Mathf.RoundToInt(m.transform.position.x)).OrderBy(x => x));
        Assert.All(missiles, m => Assert.Equal(2, m.damage));
    }

    [Fact]
    public void BlindnessDisorientsEnemiesInRadius()
    {
        BlindnessSkill skill = Level<BlindnessSkill>(s => s.iconSpawner = Fx<BlindAuraSpawner>("Aura"));
        EnemyTank near = Enemy(new Vector3(5, 0, 0));
        EnemyTank far = Enemy(new Vector3(20, 0, 0));
        skill.Activate(Vector2.zero);
        Assert.True(near.isDisoriented && !far.isDisoriented);
        Engine.Step();
        Assert.Equal(new Vector3(20, 20, 20), All<BlindAuraSpawner>()[0].transform.localScale);
        Engine.Run(5f);
        Assert.False(near.isDisoriented);
        Assert.Empty(All<BlindAuraSpawner>());
    }

    [Fact]
    public void DamageX2DoublesDamageForItsTime()
    {
        DamageX2Skill skill = Level<DamageX2Skill>(s =>
        {
            s.timeDuration = 3f;
            s.doubleDamageMat = new Material((Shader)null);
            s.doubleDamageAura = Fx<ParticleSystem>("Aura");
            s.doubleDamageGunFX = Fx<ParticleSystem>("GunFX");
        });
        MeshRenderer body = hero.turret.GetComponent<MeshRenderer>();
        skill.Activate(Vector2.zero);
        Engine.Step();
        Assert.True(hero.heroParams.koefAttackDamage == 2f && body.sharedMaterial == skill.doubleDamageMat);
        Assert.Equal(2, hero.GetComponentsInChildren<ParticleSystem>().Length);
        Engine.Run(3f);
        Assert.True(hero.heroParams.koefAttackDamage == 1f && body.sharedMaterial == hero.initialMat);
        Assert.Empty(hero.GetComponentsInChildren<ParticleSystem>());
    }

    [Fact]
    public void EmpStunsEnemiesAndCutsMissileEngines()
    {
        EMPSkill skill = Level<EMPSkill>();
        EnemyTank enemy = Enemy(new Vector3(5, 0, 0));
        EnemyHomingMissile prefab = Shot<EnemyHomingMissile>("EnemyBullets");
        prefab.engineFire = prefab.gameObject.AddComponent<ParticleSystem>();
        EnemyHomingMissile missile = Object.Instantiate(prefab, new Vector3(0, 1, 4), Quaternion.identity);
        skill.Activate(Vector2.zero);
        Assert.True(enemy.isSilinced && enemy.isRooted);
        Assert.Equal(5f, enemy.GetComponentsInChildren<ParticleSystem>().Single().main.duration);
        Assert.True(missile.m_rb.useGravity);
    }

    [Fact]
    public void EnrageRaisesAndRestoresParams()
    {
        EnrageSkill skill = Level<EnrageSkill>(s => s.berserkerAura = Fx<ParticleSystem>("Aura"));
        float reload = hero.reloadDuration;
        skill.Activate(Vector2.zero);
        Assert.Equal(new[] { 1.5f, 1.25f, reload / 1.25f }, new[] { hero.heroParams.koefAttackDamage, hero.koefIncomeDamage, hero.reloadDuration });
        Engine.Run(10f);
        Assert.All(new[] { hero.heroParams.koefAttackDamage, hero.koefIncomeDamage, hero.reloadDuration / reload }, v => Assert.Equal(1f, v, 4));
    }

    [Fact]
    public void InvisibilityLeavesADecoyAsTarget()
    {
        InvisibilitySkill skill = Level<InvisibilitySkill>(s =>
        {
            FakeHeroTank fake = Fx<FakeHeroTank>("Decoy");
            fake.turretModelMesh = Child("Turret", fake.transform).gameObject.AddComponent<MeshFilter>();
            fake.baseModelMesh = Child("Base", fake.transform).gameObject.AddComponent<MeshFilter>();
            fake.turretModelMesh.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            fake.baseModelMesh.gameObject.AddComponent<MeshRenderer>();
            s.clonePrefab = fake;
        });
        skill.Activate(Vector2.zero);
        Assert.Same(All<FakeHeroTank>().Single(), GameManager.instance.enemyTarget);
        Assert.Equal("Invisible", LayerMask.LayerToName(hero.gameObject.layer));
        Assert.Equal(6.25f, hero.heroParams.moveSpeed, 4);
        Engine.Run(6.1f);
        Assert.Same(hero, GameManager.instance.enemyTarget);
        Assert.Equal("Hero", LayerMask.LayerToName(hero.gameObject.layer));
        Assert.Equal(5f, hero.heroParams.moveSpeed, 4);
    }

    [Fact]
    public void LaserDronesHurtTheNearestEnemy()
    {
        LaserDronesSkill skill = Level<LaserDronesSkill>(s =>
        {
            s.timeDuration = 2f;
            s.scriptPrefab = Fx<LaserDroneSquadron>("Drones");
        });
        EnemyTank near = Enemy(new Vector3(4, 0, 0));
        EnemyTank far = Enemy(new Vector3(8, 0, 0));
        skill.Activate(Vector2.zero);
        hero.transform.position = new Vector3(1, 0, 0);
        Engine.Step();
        Assert.Equal(hero.transform.position, All<LaserDroneSquadron>()[0].transform.position);
        Engine.Run(2f);
        Assert.InRange(near.health, 50, 60);
        Assert.Equal(100, far.health);
        Assert.Empty(All<LaserDroneSquadron>());
    }

    [Fact]
    public void MinesFanBehindTheHero()
    {
        MineSkill skill = Level<MineSkill>(s => s.minePrefab = Shot<Mine>("BulletHero"));
        skill.Activate(Vector2.zero);
        Assert.Equal(new[] { -125, 0, 125 }, All<Mine>().Select(m => Mathf.RoundToInt(m.transform.position.x * 100)).OrderBy(x => x));
        Assert.All(All<Mine>(), m => Assert.True(m.transform.position.z < -2f && m.transform.position.y == 0f));
    }

    [Fact]
    public void EnemySkillFiresEachCooldown()
    {
        Level<BaseSkill>();
        Enemy(new Vector3(0, 0, 10), go =>
        {
            MineSkill mines = go.AddComponent<MineSkill>();
            mines.isEnemy = true;
            mines.minePrefab = Shot<Mine>("BulletHero");
        });
        Engine.Run(0.9f);
        Assert.Empty(All<Mine>());
        Engine.Run(0.2f);
        Assert.Equal(3, All<Mine>().Length);
        Assert.All(All<Mine>(), m => Assert.InRange(m.transform.position.z, 7f, 8f));
        Engine.Run(1f);
        Assert.Equal(6, All<Mine>().Length);
    }

    [Fact]
    public void PowerChargeHitsAndStopsAtAWall()
    {
        PowerChargeSkill skill = Level<PowerChargeSkill>(s => Charge(s, "Hero"));
        EnemyTank enemy = Enemy(new Vector3(4, 0, 0));
        new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(9, 0, 0);
        skill.Activate(new Vector2(1, 0));
        Engine.Run(1f);
        Assert.True(enemy.health == 70 && enemy.isSilinced);
        Assert.InRange(hero.transform.position.x, 8.3f, 8.9f);
        Assert.True(hero.enabledMove && hero.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void EnemyPowerChargeStunsTheHero()
    {
        Level<BaseSkill>();
        PowerChargeSkill charge = null;
        EnemyTank enemy = Enemy(new Vector3(6, 0, 0), go =>
        {
            charge = go.AddComponent<PowerChargeSkill>();
            charge.isEnemy = true;
            charge.cooldown = 100f;
            charge.enemyTelegraphSprite = new GameObject("Telegraph");
            Charge(charge, "Enemies");
        });
        charge.SkillMain(hero.transform.position - enemy.transform.position);
        Engine.Run(1.6f);
        Assert.Equal(170f, hero.GetCurrentHealth());
        Assert.False(hero.enabledMove);
        Assert.InRange(enemy.transform.position.x, -4.5f, -3.5f);
    }

    [Fact]
    public void PowerWavePushesEnemiesAndStopsBullets()
    {
        PowerWaveSkill skill = Level<PowerWaveSkill>(s =>
        {
            s.pushDistance = 5f;
            GameObject go = Prefab("Wave", "BulletHero");
            go.AddComponent<Rigidbody>().useGravity = false;
            s.ejectorPrefab = go.AddComponent<PowerWaveEjector>();
            s.ejectorPrefab.col = go.AddComponent<CapsuleCollider>();
            s.ejectorPrefab.col.isTrigger = true;
            s.ejectorPrefab.col.direction = 0;
            s.ejectorPrefab.fxContainer = Child("FX", go.transform);
        });
        EnemyTank enemy = Enemy(new Vector3(0, 0, 5));
        BaseBullet bullet = Object.Instantiate(Shot<BaseBullet>("EnemyBullets"), new Vector3(0.5f, 0, 3), Quaternion.identity);
        skill.Activate(new Vector2(0, 1));
        Engine.Run(0.3f);
        Assert.True(bullet == null);
        Assert.True(enemy.isRooted && !enemy.agent.enabled);
        Engine.Run(1.5f);
        Assert.True(enemy.transform.position.z > 10f);
        Assert.True(enemy.agent.enabled && !enemy.isRooted && enemy.GetComponent<Rigidbody>() == null);
    }

    [Fact]
    public void RepairHealsEachSecond()
    {
        RepairSkill skill = Level<RepairSkill>(s =>
        {
            s.timeDuration = 3f;
            s.effectRepairPrefab = Fx<ParticleSystem>("Heal").gameObject;
        });
        hero.TakeDamage(150, null);
        skill.Activate(Vector2.zero);
        Engine.Step();
        Assert.Equal(80f, hero.GetCurrentHealth());
        Engine.Run(2.5f);
        Assert.Equal(140f, hero.GetCurrentHealth());
        Engine.Run(2f);
        Assert.Equal(140f, hero.GetCurrentHealth());
    }

    [Fact]
    public void TeleportJumpsAlongTheDirection()
    {
        TeleportSkill skill = Level<TeleportSkill>(s =>
        {
            s.teleportationPlaceFX = Fx<ParticleSystem>("Place");
            s.teleportationTrailFX = Fx<ParticleSystem>("Trail");
        });
        hero.transform.position = new Vector3(0, 0.5f, 0);
        skill.Activate(new Vector2(0, 1));
        Engine.Step();
        Assert.Equal(new Vector3(0, 0, 10), hero.transform.position);
    }

    [Fact]
    public void TurretsFireForTheirLifetime()
    {
        TurretSkill skill = Level<TurretSkill>(s => s.turrel = TurretPrefab("Default", "BulletHero"));
        TurretSkill enemySkill = null;
        EnemyTank near = Enemy(new Vector3(0, 0, 6));
        EnemyTank far = Enemy(new Vector3(-9, 0, 0), go =>
        {
            enemySkill = go.AddComponent<TurretSkill>();
            enemySkill.isEnemy = true;
            enemySkill.cooldown = 100f;
            enemySkill.turrel = TurretPrefab("Enemies", "EnemyBullets");
        });
        skill.Activate(Vector2.zero);
        enemySkill.Activate(Vector2.zero);
        Engine.Run(0.9f);
        Assert.True(near.health < 100 && far.health == 100);
        Assert.True(hero.GetCurrentHealth() < 200f);
        Engine.Run(9.2f);
        Assert.Empty(All<Turret>());
    }
}
