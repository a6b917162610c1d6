/*
 * Fires each bullet type as a prefab in a level with a 100-health hero at the origin. It checks
 * damage, lifetime and movement after set amounts of simulated time. Armed gives each shot 10
 * damage, range 30 and an explosion effect, and each test picks the layer that matches the side it
 * expects to be hit. Enemies start at 100 health and lose 10 per hit in these asserts. Wall adds a
 * collider across the z axis where a shot has to stop.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Each shot is a prefab, fired in a level whose GameManager made the hero at the origin.
public class ShotsTests : WorldTest
{
    public ShotsTests()
    {
        Level(HeroPrefab(100));
    }

    static EnemyTank Enemy(float x, float z)
    {
        return Spawn(Enemy<EnemyTank>(), new Vector3(x, 0, z));
    }

    // An obstacle on the Default layer, across the z axis.
    static void Wall(float z)
    {
        // The wall is 10 wide, 4 high and 1 thick, centred on x 0.
        Make<BoxCollider>("Wall", c => c.size = new Vector3(10, 4, 1)).transform.position = new Vector3(0, 0, z);
    }

    // A shot with 10 damage, a range of 30 and an explosion effect.
    static T Armed<T>(string layer, bool trigger = true) where T : BaseBullet
    {
        T shot = Shot<T>(layer);
        shot.GetComponent<Collider>().isTrigger = trigger;
        shot.explosionFX = Prefab<ParticleSystem>("FX");
        shot.damage = 10;
        shot.radiusAttack = 30f;
        return shot;
    }

    static T Fire<T>(T prefab, float x, float y, float z, float yaw = 0f) where T : BaseBullet
    {
        // Yaw 0 sends a shot along +z and 180 along -z, as the tests below lay out their targets.
        return Spawn(prefab, new Vector3(x, y, z), yaw);
    }

    [Fact]
    public void BaseBulletHitsEnemiesSparesTheBarredHeroAndStopsOnOtherThings()
    {
        EnemyTank enemy = Enemy(0, 5);
        // Fired 3.5 short of the enemy: within 0.5 s it deals 10 damage and is destroyed, which
        // the == null check detects.
        BaseBullet shot = Fire(Armed<BaseBullet>("BulletHero"), 0, 0, 1.5f);
        Engine.Run(0.5f);
        Assert.Equal(90, enemy.health);
        Assert.True(shot == null);

        hero.heroParams.isReflectBarrier = true;
        Wall(-5);
        // With the reflect barrier on, an enemy shot fired from z 3 toward -z passes the hero
        // unharmed. It is still alive at 0.5 s and gone by 0.9 s, on the way to the wall at z -5.
        shot = Fire(Armed<BaseBullet>("EnemyBullets"), 0, 0, 3, 180);
        Engine.Run(0.5f);
        Assert.False(shot == null);
        Assert.Equal(100f, hero.GetCurrentHealth());
        Engine.Run(0.4f);
        Assert.True(shot == null);
    }

    [Fact]
    public void ArtilleryStrikeDamagesAfterItsTelegraph()
    {
        ArtilleryStrike prefab = Armed<ArtilleryStrike>("EnemyBullets");
        prefab.telegraphTiming = 1f;
        prefab.damageRadius = 2f;
        prefab.artilleryStrikeFX = Prefab("StrikeFX").transform;
        Set(prefab, "mask", (LayerMask)GameManager.heroLayer);
        ArtilleryStrike strike = Fire(prefab, 2, 0, 1);
        Engine.Run(0.9f);
        // No damage before the 1 s telegraph and 10 damage just after it. The strike object itself
        // is gone by 1.6 s.
        Assert.Equal(100f, hero.GetCurrentHealth());
        Engine.Run(0.2f);
        Assert.Equal(90f, hero.GetCurrentHealth());
        Engine.Run(0.5f);
        Assert.True(strike == null);
    }

    [Fact]
    public void BulletTargetAndTargetBulletHomeOnAFlatCourse()
    {
        // The hero fires its TargetBullet at the enemy, which then drives sideways.
        EnemyTank enemy = Enemy(8, 3);
        // The BulletTarget is a non-trigger enemy shot fired from (6, 0.5, 8) back toward -z.
        BulletTarget bulletTarget = Fire(Armed<BulletTarget>("EnemyBullets", false), 6, 0.5f, 8, 180);
        hero.spawnerBulletTransform.localPosition = new Vector3(0, 0.5f, 1.5f);
        hero.bulletPrefab = Armed<TargetBullet>("BulletHero");
        // A 100 s reload lets the hero fire only once. Attack radius 10 includes the enemy about
        // 8.5 from the origin.
        hero.reloadDuration = 100f;
        hero.attackRadius = 10f;
        Engine.Step();
        TargetBullet targetBullet = All<TargetBullet>().Single();
        // Moving the enemy to z -3 after launch forces the TargetBullet to turn after it.
        enemy.transform.position = new Vector3(8, 0, -3);
        Engine.Run(0.3f);
        Assert.Equal(0.5f, bulletTarget.transform.position.y);
        Assert.Equal(0.5f, targetBullet.transform.position.y);
        // Both shots keep their launch height of 0.5, and the BulletTarget has closed to between 6
        // and 8 from the hero.
        Assert.InRange(bulletTarget.transform.position.magnitude, 6f, 8f);
        Engine.Run(1f);
        Assert.Equal(90f, hero.GetCurrentHealth());
        Assert.Equal(90, enemy.health);
        Assert.True(bulletTarget == null && targetBullet == null);
    }

    [Fact]
    public void EnemyHomingMissileSteersThroughTheBarrierIntoTheHero()
    {
        Trigger(new GameObject("Barrier"), 3f).gameObject.tag = "ReflectBarrier";
        // A crate where the hero stands: the missile touches both in one step and explodes once.
        Make<BoxCollider>("Crate", c => c.size = new Vector3(2, 2, 2));
        EnemyHomingMissile prefab = Armed<EnemyHomingMissile>("EnemyBullets");
        prefab.startSpeed = 5f;
        prefab.maxSpeed = 10f;
        prefab.aoeRadius = 1.5f;
        prefab.engine = Child("Engine", prefab.transform);
        prefab.engineFire = prefab.engine.gameObject.AddComponent<ParticleSystem>();
        // Launched 6 behind the hero, it must be gone within 2 s, having dealt its 10 damage once.
        EnemyHomingMissile missile = Fire(prefab, 2, 1, -6);
        Assert.True(Engine.RunUntil(() => missile == null, 2f));
        Assert.Equal(90f, hero.GetCurrentHealth());
    }

    [Fact]
    public void ExplosionBulletAndTimeDelayGrenadeHurtEnemiesAround()
    {
        // Beside the one hit stands another, touched in the same step; each shot explodes once.
        EnemyTank hit = Enemy(0, 6), beside = Enemy(0, 6), near = Enemy(3, 6), far = Enemy(0, 12);
        ExplosionBullet bullet = Armed<ExplosionBullet>("BulletHero");
        bullet.explosionRadius = 3f;
        Fire(bullet, 0, 0, 1.5f);
        TimeDelayGrenade prefab = Armed<TimeDelayGrenade>("BulletHero", false);
        prefab.aoeRadius = 2f;
        prefab.timer = 1f;
        TimeDelayGrenade grenade = Fire(prefab, 0, 0, 10);
        Engine.Run(0.9f);
        // hit loses 20, and near, 3 to the side and inside the 3 radius, loses 10. far at z 12 is
        // out of reach until the grenade, 2 from it, goes off after its 1 s timer.
        Assert.Equal(new[] { 80, 90, 100 }, new[] { hit.health, near.health, far.health });
        Assert.False(grenade == null);
        Engine.Run(0.2f);
        Assert.Equal(new[] { 80, 90, 90 }, new[] { hit.health, near.health, far.health });
        Assert.True(grenade == null);

        // Thrown into the two side by side, it goes off once.
        Fire(prefab, 0, 0, 8).m_rb.velocity = new Vector3(0, 0, -10);
        Engine.Run(0.2f);
        // Thrown at -10 from z 8, the grenade goes off on the pair at z 6 and takes 10 from each.
        // near, 3 away, stays outside its radius of 2.
        Assert.Equal(new[] { 70, 70, 90 }, new[] { hit.health, beside.health, near.health });
    }

    [Fact]
    public void GaussBulletBeamStopsAtTheFirstWall()
    {
        EnemyTank first = Enemy(0, 5), second = Enemy(0, 10), behind = Enemy(0, 20);
        Wall(15);
        GaussBullet prefab = Armed<GaussBullet>("BulletHero");
        prefab.rayHitLayer = LayerMask.GetMask("Default");
        prefab.lineRenderer = prefab.gameObject.AddComponent<LineRenderer>();
        GaussBullet gauss = Fire(prefab, 0, 0, 1.5f);
        Engine.Step();
        // The beam damages first and second in a single step. Past the wall at z 15, behind is
        // untouched. The line's second point is expected at z 13, to two decimals.
        Assert.Equal(new[] { 90, 90, 100 }, new[] { first.health, second.health, behind.health });
        Assert.Equal(13f, gauss.lineRenderer.GetPosition(1).z, 2);
    }

    [Fact]
    public void GravityBulletFallsAfterItsRange()
    {
        GravityBullet prefab = Armed<GravityBullet>("BulletHero");
        prefab.radiusAttack = 5f;
        GravityBullet bullet = Fire(prefab, 0, 1, 1.5f);
        Engine.Run(0.45f);
        // With its range cut to 5, the bullet still holds its launch height of 1 at 0.45 s, then
        // drops below the ground.
        Assert.Equal(1f, bullet.transform.position.y);
        Engine.Run(1f);
        Assert.True(bullet.transform.position.y < 0f);
    }

    [Fact]
    public void HomingMissileFindsTheEnemyAheadAndExplodes()
    {
        // Two enemies side by side: the missile touches both in one step and explodes once.
        EnemyTank chosen = Enemy(3, 9), beside = Enemy(3, 9), other = Enemy(-4, 4);
        HomingMissile prefab = Armed<HomingMissile>("BulletHero");
        prefab.maxSpeed = 10f;
        HomingMissile missile = Fire(prefab, 0, 1, 1.5f);
        // The missile must explode within 2.9 s, hitting chosen and beside once each. other, off
        // to the opposite side at (-4, 4), is spared.
        Assert.True(Engine.RunUntil(() => missile == null, 2.9f));
        Assert.Equal(90, chosen.health);
        Assert.Equal(90, beside.health);
        Assert.Equal(100, other.health);
    }

    [Fact]
    public void MineArmsThenHurtsEnemiesOrTheHero()
    {
        // Two enemies stand on it as it arms; it goes off once.
        EnemyTank enemy = Enemy(5, 0), beside = Enemy(5, 0);
        // With koefAttackDamage at 2, the enemy loses 20 to its mine while the hero loses 10 to
        // the mine under it.
        hero.heroParams.koefAttackDamage = 2f;
        Mine prefab = Armed<Mine>("Default");
        prefab.GetComponent<SphereCollider>().radius = 0.5f;
        prefab.GetComponent<SphereCollider>().enabled = false;
        Mine onEnemy = Fire(prefab, 5, 0, 0), onHero = Fire(prefab, 0, 0, 0);
        // The collider starts disabled, and nothing is hurt at 0.4 s. By 0.6 s both mines have
        // gone off and been destroyed.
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
        PiercerBullet prefab = Armed<PiercerBullet>("EnemyBullets");
        prefab.col = prefab.GetComponent<Collider>();
        // Starting at z -5 and heading +z, the bullet passes through the hero for 10 damage. It
        // halts with its position between z 4.3 and 4.7 by the wall at z 5, then stays there with
        // its collider disabled.
        PiercerBullet bullet = Fire(prefab, 0, 0, -5);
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
