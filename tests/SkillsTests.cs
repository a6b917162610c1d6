/*
 * Tests each skill on the hero that GameManager builds. Each test puts the skill component on the
 * hero prefab, spawns the hero through Level, calls Activate with a 2D direction, and then steps
 * the engine to check the hero's params, the enemies and the spawned objects. Engine.Step moves
 * one frame and Engine.Run moves a span of seconds. WorldTest resets the shared static world
 * before each test, so every test starts from a blank level.
 */
using System.Linq;
using Tanks.Complete;
using UnityEngine;
using Xunit;

// The skills: the hero, made by GameManager, has the skill on its prefab.
public class SkillsTests : WorldTest
{
    /// <summary>
    /// Setup runs on the prefab's component before the hero is instantiated, so its field values
    /// reach the hero's copy. The turret's renderer starts with initialMat so that the DamageX2
    /// test can see the material swap and its restore.
    /// </summary>
    T Level<T>(System.Action<T> setup = null) where T : BaseSkill
    {
        HeroTank prefab = HeroPrefab(200);
        prefab.initialMat = new Material((Shader)null);
        prefab.turret.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        prefab.turret.gameObject.AddComponent<MeshRenderer>().sharedMaterial = prefab.initialMat;
        T skill = prefab.gameObject.AddComponent<T>();
        setup?.Invoke(skill);
        Level(prefab);
        // Returns the component on the spawned hero, because activating the prefab's copy would
        // act on the prefab and not on the hero in play.
        return hero.GetComponent<T>();
    }

    // Its skills come after the tank on its object.
    static EnemyTank Enemy(Vector3 at, System.Action<GameObject> extras = null)
    {
        // Builds a live enemy rather than a prefab, with the Enemy tag and on the Enemies layer.
        // Enemy health starts at 100 in these tests.
        GameObject go = new GameObject("Enemy");
        go.tag = "Enemy";
        go.layer = LayerMask.NameToLayer("Enemies");
        go.transform.position = at;
        go.AddComponent<BoxCollider>();
        EnemyTank enemy = go.AddComponent<EnemyTank>();
        // The push and stun tests read and toggle this agent's enabled flag.
        enemy.agent = go.AddComponent<UnityEngine.AI.NavMeshAgent>();
        extras?.Invoke(go);
        return enemy;
    }

    /// <summary>
    /// The layer pair chooses sides: Level stops EnemyBullets from hitting Enemies and BulletHero
    /// from hitting Hero. Shots fly at speed 20 from a gun 1.5 ahead of the head.
    /// </summary>
    static Turret TurretPrefab(string layer, string bulletLayer)
    {
        Turret turret = Prefab("Turret", layer).AddComponent<Turret>();
        turret.turret = Child("Head", turret.transform);
        turret.spawnerBulletTransform = Child("Gun", turret.turret, Vector3.forward * 1.5f);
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
            s.fxPrefab = Prefab<StickToTarget>("ShieldFX").gameObject;
        });
        // With healthKoef 0.25 on a 200-health hero, the shield is 0.25 × 200 = 50.
        skill.Activate(Vector2.zero);
        Assert.Equal(50, hero.heroParams.energyShield);
        hero.transform.position = new Vector3(3, 0, 0);
        // After one frame the shield effect has followed the hero to (3, 0, 0).
        Engine.Step();
        Assert.Equal(hero.transform.position, All<StickToTarget>()[0].transform.position);
        // Once the 2 s duration has passed, the shield is back to 0 and the effect is gone.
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
            s.dropBox = Prefab<SphereCollider>("Box").transform;
        });
        skill.Activate(Vector2.zero);
        Assert.Equal(3, All<SphereCollider>().Length);
        // Every box sits on the ground within 20 units of the world origin.
        Assert.All(All<SphereCollider>(), b => Assert.True(b.transform.position.y == 0f && b.transform.position.magnitude <= 20f));
    }

    [Fact]
    public void AirSupportSpreadsScaledMissiles()
    {
        AirSupportSkill skill = Level<AirSupportSkill>(s =>
        {
            s.missileCount = 5;
            s.airSupportSpawnerPrefab = Prefab<AirSupportManager>("AirSupport");
            s.airSupportSpawnerPrefab.missilePrefab = Shot<BaseBullet>("BulletHero", 0f);
        });
        // The damage factor is 2 at activation and changes to 3 after the first frame. Every
        // missile still carries damage 2, so damage is fixed by then.
        hero.heroParams.koefAttackDamage = 2f;
        skill.Activate(new Vector2(1, 0));
        Engine.Step();
        hero.heroParams.koefAttackDamage = 3f;
        Engine.Run(2.1f);
        BaseBullet[] missiles = All<BaseBullet>();
        // The missiles have startSpeed 0, so they stay where they were spawned: five of them, 3
        // apart along x, rounded to -7, -4, -1, 2 and 5.
        Assert.Equal(new[] { -7, -4, -1, 2, 5 }, missiles.Select(m => Mathf.RoundToInt(m.transform.position.x)).OrderBy(x => x));
        Assert.All(missiles, m => Assert.Equal(2, m.damage));
    }

    [Fact]
    public void BlindnessDisorientsEnemiesInRadius()
    {
        BlindnessSkill skill = Level<BlindnessSkill>(s => s.iconSpawner = Prefab<BlindAuraSpawner>("Aura"));
        EnemyTank near = Enemy(new Vector3(5, 0, 0));
        EnemyTank far = Enemy(new Vector3(20, 0, 0));
        skill.Activate(Vector2.zero);
        // The enemy at distance 5 is disoriented and the one at 20 is not.
        Assert.True(near.isDisoriented && !far.isDisoriented);
        Engine.Step();
        // After one frame the aura is scaled to 20 on every axis.
        Assert.Equal(new Vector3(20, 20, 20), All<BlindAuraSpawner>()[0].transform.localScale);
        // After 5 s the disorientation has ended and the aura is removed.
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
            s.doubleDamageAura = Prefab<ParticleSystem>("Aura");
            s.doubleDamageGunFX = Prefab<ParticleSystem>("GunFX");
        });
        MeshRenderer body = hero.turret.GetComponent<MeshRenderer>();
        skill.Activate(Vector2.zero);
        Engine.Step();
        // For the 3 s duration, damage is doubled and the turret shows doubleDamageMat.
        Assert.True(hero.heroParams.koefAttackDamage == 2f && body.sharedMaterial == skill.doubleDamageMat);
        // The aura and the gun effect are the two particle systems under the hero.
        Assert.Equal(2, hero.GetComponentsInChildren<ParticleSystem>().Length);
        Engine.Run(3f);
        // Afterwards, the factor is back to 1 and the turret is back on initialMat.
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
        EnemyHomingMissile missile = Spawn(prefab, new Vector3(0, 1, 4));
        skill.Activate(Vector2.zero);
        // The EMP silences and roots the enemy at distance 5 at once.
        Assert.True(enemy.isSilinced && enemy.isRooted);
        // The one particle system under the enemy lasts 5 s.
        Assert.Equal(5f, enemy.GetComponentsInChildren<ParticleSystem>().Single().main.duration);
        // The missile's engine is cut, which leaves its Rigidbody falling under gravity.
        Assert.True(missile.m_rb.useGravity);
    }

    [Fact]
    public void EnrageRaisesAndRestoresParams()
    {
        EnrageSkill skill = Level<EnrageSkill>(s =>
        {
            s.berserkerAura = Prefab<ParticleSystem>("Aura");
            s.damageMultiplier = 1.7f;
            s.incomeDamageMultiplier = 1.45f;
            s.attackSpeedMultiplier = 1.27f;
        });
        float reload = hero.reloadDuration;
        skill.Activate(Vector2.zero);
        // The attack-speed multiplier divides the reload time: reload / 1.27.
        Assert.Equal(new[] { 1.7f, 1.45f, reload / 1.27f }, new[] { hero.heroParams.koefAttackDamage, hero.koefIncomeDamage, hero.reloadDuration });
        // 10 × 1.7 = 17.
        Assert.Equal(17, hero.heroParams.CalculateDamage(10));
        Engine.Run(10f);
        Assert.Equal(1f, hero.reloadDuration / reload, 4);
        // Restored by inverses, the factors are a hair under 1; whole damage stays whole.
        Assert.Equal(10, hero.heroParams.CalculateDamage(10));
        // With the incoming factor restored, a 20-damage hit takes the hero from 200 to 180.
        hero.TakeDamage(20, null);
        Assert.Equal(180f, hero.GetCurrentHealth());
    }

    [Fact]
    public void InvisibilityLeavesADecoyAsTarget()
    {
        // The decoy needs a turret and a base mesh filter, each with a renderer, and the turret's
        // renderer also needs a material.
        InvisibilitySkill skill = Level<InvisibilitySkill>(s =>
        {
            FakeHeroTank fake = Prefab<FakeHeroTank>("Decoy");
            fake.turretModelMesh = Child("Turret", fake.transform).gameObject.AddComponent<MeshFilter>();
            fake.baseModelMesh = Child("Base", fake.transform).gameObject.AddComponent<MeshFilter>();
            fake.turretModelMesh.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            fake.baseModelMesh.gameObject.AddComponent<MeshRenderer>();
            s.clonePrefab = fake;
        });
        skill.Activate(Vector2.zero);
        Assert.Same(All<FakeHeroTank>().Single(), GameManager.instance.enemyTarget);
        Assert.Equal("Invisible", LayerMask.LayerToName(hero.gameObject.layer));
        // Move speed goes from 5 to 6.25, a factor of 1.25.
        Assert.Equal(6.25f, hero.heroParams.moveSpeed, 4);
        // After 6.1 s the target, the layer and the speed are all back.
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
            s.scriptPrefab = Prefab<LaserDroneSquadron>("Drones");
        });
        EnemyTank near = Enemy(new Vector3(4, 0, 0));
        EnemyTank far = Enemy(new Vector3(8, 0, 0));
        skill.Activate(Vector2.zero);
        // The hero moves after activation, and the squadron follows it within a frame.
        hero.transform.position = new Vector3(1, 0, 0);
        Engine.Step();
        Assert.Equal(hero.transform.position, All<LaserDroneSquadron>()[0].transform.position);
        Engine.Run(2f);
        // Over 2 s the enemy at distance 4 drops from 100 to somewhere in 50–60, and the one at 8
        // is untouched.
        Assert.InRange(near.health, 50, 60);
        Assert.Equal(100, far.health);
        Assert.Empty(All<LaserDroneSquadron>());
    }

    [Fact]
    public void MinesFanBehindTheHero()
    {
        MineSkill skill = Level<MineSkill>(s => s.minePrefab = Shot<Mine>("BulletHero"));
        skill.Activate(Vector2.zero);
        // The x positions are scaled by 100 so they compare as integers: three mines at -1.25, 0
        // and 1.25.
        Assert.Equal(new[] { -125, 0, 125 }, All<Mine>().Select(m => Mathf.RoundToInt(m.transform.position.x * 100)).OrderBy(x => x));
        // All three mines land on the ground more than 2 units behind the hero.
        Assert.All(All<Mine>(), m => Assert.True(m.transform.position.z < -2f && m.transform.position.y == 0f));
    }

    [Fact]
    public void EnemySkillFiresEachCooldown()
    {
        // A bare BaseSkill only sets up the hero and the level, because the enemy's skill is the
        // one under test.
        Level<BaseSkill>();
        Enemy(new Vector3(0, 0, 10), go =>
        {
            MineSkill mines = go.AddComponent<MineSkill>();
            mines.isEnemy = true;
            mines.minePrefab = Shot<Mine>("BulletHero");
        });
        // An enemy skill fires by itself once per cooldown: none by 0.9 s, three mines by 1.1 s
        // and six by 2.1 s.
        Engine.Run(0.9f);
        Assert.Empty(All<Mine>());
        Engine.Run(0.2f);
        Assert.Equal(3, All<Mine>().Length);
        // The mines fall 2–3 units behind the enemy at z = 10.
        Assert.All(All<Mine>(), m => Assert.InRange(m.transform.position.z, 7f, 8f));
        Engine.Run(1f);
        Assert.Equal(6, All<Mine>().Length);
    }

    [Fact]
    public void PowerChargeHitsAndStopsAtAWall()
    {
        // Charge sets a 10-unit charge that deals 30 damage, stuns for 2 s and is stopped by
        // obstacles on Default.
        PowerChargeSkill skill = Level<PowerChargeSkill>(s => Charge(s, "Hero"));
        EnemyTank enemy = Enemy(new Vector3(4, 0, 0));
        // The wall is on the Default layer, so it stops the charge. The enemy is on Enemies, so it
        // does not.
        new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(9, 0, 0);
        skill.Activate(new Vector2(1, 0));
        Engine.Run(1f);
        // The charge passes the enemy at x = 4, taking it from 100 to 70 and silencing it.
        Assert.True(enemy.health == 70 && enemy.isSilinced);
        // The hero halts just short of the wall at x = 9.
        Assert.InRange(hero.transform.position.x, 8.3f, 8.9f);
        // Movement and the collider are enabled again after the charge.
        Assert.True(hero.enabledMove && hero.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void PowerWavePushesEnemiesAndStopsBullets()
    {
        PowerWaveSkill skill = Level<PowerWaveSkill>(s =>
        {
            s.pushDistance = 5f;
            s.wallDamage = 20;
            s.stunDuration = 2f;
            GameObject go = Prefab("Wave", "BulletHero");
            go.AddComponent<Rigidbody>().useGravity = false;
            s.ejectorPrefab = go.AddComponent<PowerWaveEjector>();
            // The wave is a trigger capsule laid along x (direction 0) on the BulletHero layer.
            s.ejectorPrefab.col = go.AddComponent<CapsuleCollider>();
            s.ejectorPrefab.col.isTrigger = true;
            s.ejectorPrefab.col.direction = 0;
            s.ejectorPrefab.fxContainer = Child("FX", go.transform);
        });
        // The second enemy is pushed into a wall, which stuns and hurts it.
        EnemyTank enemy = Enemy(new Vector3(0, 0, 5)), walled = Enemy(new Vector3(-1.5f, 0, 6));
        // The wall at z = 9 is in the path of the enemy at z = 6.
        new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(-1.5f, 0, 9);
        BaseBullet bullet = Spawn(Shot<BaseBullet>("EnemyBullets", 0f), new Vector3(0.5f, 0, 3));
        skill.Activate(new Vector2(0, 1));
        Engine.Run(0.3f);
        // An enemy shot in the wave's path is destroyed within 0.3 s.
        Assert.True(bullet == null);
        // While being pushed, the enemy is rooted and its agent is off.
        Assert.True(enemy.isRooted && !enemy.agent.enabled);
        Engine.Run(1.5f);
        // The walled enemy stops before z = 8, is stunned, and takes 20 damage, going from 100 to
        // 80.
        Assert.True(walled.isSilinced && walled.health == 80 && walled.transform.position.z < 8f);
        // The free enemy is pushed from z = 5 to beyond z = 10.
        Assert.True(enemy.transform.position.z > 10f);
        // After the push the agent is back on, the enemy is no longer rooted and no Rigidbody is
        // left on it.
        Assert.True(enemy.agent.enabled && !enemy.isRooted && enemy.GetComponent<Rigidbody>() == null);
    }

    [Fact]
    public void RepairHealsEachSecond()
    {
        RepairSkill skill = Level<RepairSkill>(s =>
        {
            s.timeDuration = 3f;
            s.effectRepairPrefab = Prefab<ParticleSystem>("Heal").gameObject;
        });
        // Health goes from 200 to 50.
        hero.TakeDamage(150, null);
        skill.Activate(Vector2.zero);
        Engine.Step();
        // The first heal adds 30 by the first frame, so 50 becomes 80.
        Assert.Equal(80f, hero.GetCurrentHealth());
        Engine.Run(2.5f);
        // Two more heals within the 3 s give 140. No heal comes after the duration ends.
        Assert.Equal(140f, hero.GetCurrentHealth());
        Engine.Run(2f);
        Assert.Equal(140f, hero.GetCurrentHealth());
    }

    [Fact]
    public void TeleportJumpsAlongTheDirection()
    {
        TeleportSkill skill = Level<TeleportSkill>(s =>
        {
            s.teleportationPlaceFX = Prefab<ParticleSystem>("Place");
            s.teleportationTrailFX = Prefab<ParticleSystem>("Trail");
        });
        hero.transform.position = new Vector3(0, 0.5f, 0);
        skill.Activate(new Vector2(0, 1));
        Engine.Step();
        // From (0, 0.5, 0), the 2D direction's y maps to world z: the hero lands 10 ahead at (0,
        // 0, 10), with y set to 0.
        Assert.Equal(new Vector3(0, 0, 10), hero.transform.position);
    }

    [Fact]
    public void TurretsFireForTheirLifetime()
    {
        // The hero's turret sits on Default and fires BulletHero shots, so it can hit enemies but
        // not the hero.
        TurretSkill skill = Level<TurretSkill>(s => s.turrel = TurretPrefab("Default", "BulletHero"));
        EnemyTank near = Enemy(new Vector3(0, 0, 6));
        EnemyTank far = Enemy(new Vector3(-9, 0, 0), go =>
        {
            TurretSkill enemySkill = go.AddComponent<TurretSkill>();
            enemySkill.isEnemy = true;
            // The 100 s cooldown keeps the enemy skill from firing on its own. It is activated
            // once, by hand, below.
            enemySkill.cooldown = 100f;
            enemySkill.turrel = TurretPrefab("Enemies", "EnemyBullets");
        });
        skill.Activate(Vector2.zero);
        far.GetComponent<TurretSkill>().Activate(Vector2.zero);
        Engine.Run(0.9f);
        // The hero's turret hits the near enemy and leaves the turret-carrying one at x = -9
        // untouched, while the enemy's turret damages the hero.
        Assert.True(near.health < 100 && far.health == 100);
        Assert.True(hero.GetCurrentHealth() < 200f);
        Engine.Run(9.2f);
        // Both turrets are gone after 10.1 s in total.
        Assert.Empty(All<Turret>());
    }
}
