/*
 * Exercises enemy behaviour in a running level. The constructor gives every test a fresh level
 * whose hero starts with 1000 health and moves at 10. Static builders assemble ArtemisTankEnemy
 * and ChargeBoss prefabs on top of the shared Enemy<T> setup, wiring in bullets, artillery
 * strikes, animator and skills. Each test spawns these prefabs, then advances simulated time with
 * Engine.Run, Step or RunUntil and asserts on distances, animator flags, spawned shots and hero
 * health. Later phases of a test move the hero by position or joystickDir and depend on the state
 * the earlier phases left.
 */
using UnityEngine;
using Xunit;

// Each enemy is a prefab as a level scene holds it, the hero made by GameManager.
public class EnemiesTests : WorldTest
{
    /// <summary>
    /// Runs before each test, so no state carries between tests. The hero's moveSpeed of 10 sets
    /// how far it travels in the lead test, and so how far ahead a led shell has to land.
    /// </summary>
    public EnemiesTests()
    {
        HeroTank prefab = HeroPrefab(1000);
        prefab.heroParams.moveSpeed = 10f;
        Level(prefab);
    }

    /// <summary>
    /// Shared base for both enemy builders. Agent speed 5 is the normal driving speed, which the
    /// Artemis test tells apart from its runawaySpeed of 8. Its bullets go on the EnemyBullets
    /// layer, like the strikes and mines below. The 15 passed here is the upper bound the tests use
    /// when they check an enemy's distance to the hero.
    /// </summary>
    static T Enemy<T>() where T : EnemyTank
    {
        T enemy = Enemy<T>(15f);
        enemy.agent.speed = 5f;
        enemy.bulletPrefab = Shot<BaseBullet>("EnemyBullets");
        return enemy;
    }

    // Lands 1 s after it is placed and hurts the hero within 3.
    static ArtilleryStrike Strike()
    {
        ArtilleryStrike strike = Shot<ArtilleryStrike>("EnemyBullets");
        strike.telegraphTiming = 1f;
        strike.damageRadius = 3f;
        strike.artilleryStrikeFX = Prefab("FX").transform;
        // The private mask member is written through Set and takes its value from
        // GameManager.heroLayer.
        Set(strike, "mask", (LayerMask)GameManager.heroLayer);
        return strike;
    }

    static ArtemisTankEnemy Artemis()
    {
        ArtemisTankEnemy artemis = Enemy<ArtemisTankEnemy>();
        // minAttackRaduis 6 is the lower bound of the 6 to 15 band the tests assert. When the hero
        // comes closer than that, the enemy hides its gun and drives off at runawaySpeed 8.
        artemis.minAttackRaduis = 6f;
        artemis.gunDeploymentTime = 0.5f;
        artemis.runawaySpeed = 8f;
        // The tests read the deployGun and hideGun bools straight from this animator to follow the
        // gun's state.
        artemis.animator = artemis.gameObject.AddComponent<Animator>();
        artemis.wheels = new[] { Child("Wheel", artemis.transform), Child("Wheel", artemis.transform) };
        artemis.gunCarriage = Child("Carriage", artemis.transform);
        artemis.shellContainer = Child("Shells", artemis.gunCarriage);
        artemis.shellPrefab = Prefab("Shell").AddComponent<Rigidbody>();
        // Replacing the base bullet with an ArtilleryStrike makes every Artemis shot a strike,
        // which is what the tests count with All<ArtilleryStrike>().
        artemis.bulletPrefab = Strike();
        return artemis;
    }

    // Dashes 10 every 3 s, then lays 3 mines; shells from the centre every 6 s. It drives these
    // skills itself, so the scene holds them disabled.
    static ChargeBoss Boss()
    {
        ChargeBoss boss = Enemy<ChargeBoss>();
        // Shotgun fire reuses the plain bullet set up by Enemy<T>.
        boss.shotgunBulletPrefab = boss.bulletPrefab;
        PowerChargeSkill charge = boss.chargeSkill = boss.gameObject.AddComponent<PowerChargeSkill>();
        Charge(charge, "Enemies");
        charge.isEnemy = true;
        charge.enabled = false;
        charge.cooldown = 3f;
        // This stun is what the boss test observes as hero.enabledMove being false right after the
        // dash.
        charge.stunDuration = 1;
        // The telegraph sits 3 ahead of the boss and starts hidden. Its activeSelf is the signal
        // the tests wait on to know a charge is about to start.
        charge.enemyTelegraphSprite = Child("Telegraph", boss.transform, Vector3.forward * 3f).gameObject;
        charge.enemyTelegraphSprite.SetActive(false);
        MineSkill mines = boss.gameObject.AddComponent<MineSkill>();
        mines.isEnemy = true;
        mines.enabled = false;
        mines.minePrefab = Shot<Mine>("EnemyBullets");
        // The mine's collider starts disabled, as in the ShotsTests mine test, where a mine arms
        // only after a short delay.
        mines.minePrefab.GetComponent<SphereCollider>().enabled = false;
        Set(boss, "minesSkill", mines);
        Set(boss, "chargeInRowCount", 1);
        Set(boss, "artBullet", Strike());
        Set(boss, "artilleryCooldown", 6f);
        return boss;
    }

    /// <summary>
    /// Measures straight-line distance in 3D. Every enemy and hero position in these tests has y 0,
    /// so the result equals the ground distance.
    /// </summary>
    float Distance(EnemyTank enemy)
    {
        return Vector3.Distance(enemy.transform.position, hero.transform.position);
    }

    [Fact]
    public void ArtemisKeepsItsDistanceShellsAheadAndRunsWhenTooClose()
    {
        // It drives to the centre of the level first.
        hero.transform.position = new Vector3(0, 0, -25);
        // Spawned 35 ahead of the hero with a yaw of 180, so it faces toward it. RunUntil returns
        // false if deployGun is not set within 8 s, and the assert then fails.
        ArtemisTankEnemy artemis = Spawn(Artemis(), new Vector3(0, 0, 10), 180);
        Assert.True(Engine.RunUntil(() => artemis.animator.GetBool("deployGun"), 8f));
        // Once the gun is deployed, the enemy must stand between minAttackRaduis and the 15 given
        // to Enemy<T>.
        Assert.InRange(Distance(artemis), 6f, 15f);
        // A strike telegraphs for 1 s, so damage within 3 s shows a shell landed on the hero while
        // it stood still.
        Assert.True(Engine.RunUntil(() => hero.GetCurrentHealth() < 1000f, 3f));

        // Shells land where the moving hero will be.
        hero.joystickDir = Vector3.right;
        // While the hero drives right, a strike centred more than 1.5 to the right of its current
        // x shows the shot was aimed ahead of the hero, not at where it stands.
        Assert.True(Engine.RunUntil(() => System.Array.Exists(All<ArtilleryStrike>(), s => s.transform.position.x > hero.transform.position.x + 1.5f), 2f));
        hero.joystickDir = Vector3.zero;

        // Placing the hero 3 in front puts it inside the minimum of 6. The enemy must then hide
        // its gun and flee at runawaySpeed 8 until it is more than 10 away.
        hero.transform.position = artemis.transform.position + new Vector3(0, 0, -3);
        Assert.True(Engine.RunUntil(() => artemis.animator.GetBool("hideGun"), 2f));
        Assert.True(Engine.RunUntil(() => artemis.agent.speed == 8f && Distance(artemis) > 10f, 4f));
    }

    [Fact]
    public void ChargeBossShootsChargesWithMinesAndShellsFromTheCentre()
    {
        hero.transform.position = new Vector3(0, 0, -10);
        // The boss is spawned 18 from the hero and faces it.
        ChargeBoss boss = Spawn(Boss(), new Vector3(0, 0, 8), 180);
        Assert.True(Engine.RunUntil(() => All<BaseBullet>().Length > 0, 3f));
        // The first shots appear within 3 s. All 6 bullets exist at that moment, so they were
        // fired as one volley.
        Assert.Equal(6, All<BaseBullet>().Length);

        Assert.True(Engine.RunUntil(() => boss.chargeSkill.enemyTelegraphSprite.activeSelf, 3f));
        // The position is recorded while the telegraph shows, before the dash moves the boss.
        Vector3 from = boss.transform.position;
        Assert.True(Engine.RunUntil(() => All<Mine>().Length == 3, 3f));
        // By the time 3 mines are down, the boss is more than 8 from where the telegraph showed.
        // So the dash came first and the mines were laid after it.
        Assert.True(Vector3.Distance(from, boss.transform.position) > 8f);
        Assert.False(hero.enabledMove);

        Assert.True(Engine.RunUntil(() => All<ArtilleryStrike>().Length > 0, 6f));
        // An artillery strike appears within 6 s, and the boss stands within 0.1 of the origin at
        // that point.
        Assert.True(boss.transform.position.magnitude <= 0.1f);
    }

    [Fact]
    public void BlindnessDisorientsEachEnemy()
    {
        hero.transform.position = new Vector3(0, 0, -25);
        // Placed 25 from the hero, which is beyond the 15 band, so the 9 s limit has to cover
        // closing in and deploying before the first strike.
        ArtemisTankEnemy artemis = Spawn(Artemis(), Vector3.zero, 180);
        Assert.True(Engine.RunUntil(() => All<ArtilleryStrike>().Length > 0, 9f));
        // Out of sight of the hero.
        DamageDealerEnemyTank dealer = Enemy<DamageDealerEnemyTank>();
        dealer.shotgunBulletPrefab = dealer.bulletPrefab;
        // The dealer and the boss stand 40 to either side of the hero. The later asserts tell
        // their bullets apart with x > 20 and x < -20.
        dealer = Spawn(dealer, new Vector3(40, 0, -25));
        ChargeBoss boss = Spawn(Boss(), new Vector3(-40, 0, -25));
        // One step lets the new spawns run once before they are blinded.
        Engine.Step();
        foreach (EnemyTank enemy in new EnemyTank[] { artemis, dealer, boss })
            enemy.AddStatusEffect(4f, EnemyTank.StatusEffect.blind);
        // Blinding hides the Artemis gun immediately, with no step in between.
        Assert.True(artemis.animator.GetBool("hideGun"));

        // Blind, the two fire along their barrels, and no shell comes.
        Engine.Run(1.6f);
        // The first 1.6 s lets strikes that were already telegraphed land. Over the next 2.2 s,
        // still inside the 4 s blindness, health must not change, which shows no new strike was
        // aimed.
        float health = hero.GetCurrentHealth();
        Engine.Run(2.2f);
        Assert.Equal(health, hero.GetCurrentHealth());
        // The bullets stay near their shooters' x instead of heading toward the hero at x 0, so
        // they were fired along the barrels.
        Assert.Contains(All<BaseBullet>(), b => b.transform.position.x > 20f);
        Assert.Contains(All<BaseBullet>(), b => b.transform.position.x < -20f);

        // Out of its range of 15, it closes in before it shells again.
        hero.transform.position = artemis.transform.position + new Vector3(0, 0, -18);
        // The hero now stands 18 away, past 15. The next strike comes only after the enemy has
        // closed back into the 6 to 15 band.
        Assert.True(Engine.RunUntil(() => All<ArtilleryStrike>().Length > 0, 5f));
        // After that, the 20 s limit must cover the boss's 6 s artillery cooldown plus its drive
        // to the origin.
        Assert.InRange(Distance(artemis), 6f, 15f);
        // The boss's own cooldowns run again: it goes to shell from the centre.
        Assert.True(Engine.RunUntil(() => boss.transform.position.magnitude <= 0.1f, 20f));
    }

    [Fact]
    public void ChargeBossBlindedMidChargeOrBarrageHuntsAgain()
    {
        hero.transform.position = new Vector3(0, 0, -10);
        ChargeBoss boss = Spawn(Boss(), new Vector3(0, 0, 8), 180);
        // Waits for a charge to be telegraphed, then blinds the boss in mid wind-up for 1 s and
        // moves the hero far away.
        Assert.True(Engine.RunUntil(() => boss.chargeSkill.enemyTelegraphSprite.activeSelf, 6f));
        boss.AddStatusEffect(1f, EnemyTank.StatusEffect.blind);
        hero.transform.position = new Vector3(30, 0, -30);
        Engine.Run(1.1f);
        // After the 1 s blindness has run out the telegraph is down, so the charge was dropped
        // rather than resumed.
        Assert.False(boss.chargeSkill.enemyTelegraphSprite.activeSelf);
        // Out of its sight now, it drives after the hero again.
        Assert.True(Engine.RunUntil(() => Distance(boss) < 20f, 6f));

        // Waits up to 12 s for the next barrage and blinds the boss during it. Moving the hero 25
        // to the side then checks that the boss drives back within 15 after a barrage as well.
        Assert.True(Engine.RunUntil(() => All<ArtilleryStrike>().Length > 0, 12f));
        boss.AddStatusEffect(1f, EnemyTank.StatusEffect.blind);
        Engine.Run(1.1f);
        hero.transform.position = boss.transform.position + new Vector3(25, 0, 0);
        Assert.True(Engine.RunUntil(() => Distance(boss) < 15f, 5f));
    }
}
