/*
 * Drives whole battles through the engine's scene loop. Battle builds a hero prefab and player
 * data, registers the level and in-game menu scenes, loads them together and keeps the MenuInGame
 * found after one step. Each test then advances time with Engine.Step, Run or RunUntil and checks
 * the static spawner counters, the hero and the menu's panels. Waves are passed as a factory, so
 * the spawner gets containers built when the level scene is built. Helpers make enemy prefabs,
 * waves, menu buttons and pointer events.
 */
using System;
using Heyzap;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The battle: the level and in-game menu scenes are registered and loaded as ClickBattle loads them.
public class BattleTests : WorldTest
{
    /// <summary>
    /// Set by Battle, and looked up again in the restart test because the reload builds a new menu
    /// object.
    /// </summary>
    MenuInGame menu;

    static EnemyTank EnemyPrefab()
    {
        // 20 health is two hits from the hero's 10-damage bullet, which the near-enemy test relies
        // on for its damage total of 20.
        EnemyTank enemy = Enemy<EnemyTank>(10f);
        enemy.health = 20;
        return enemy;
    }

    static WavesRandomizerContainer Wave(float duration, EnemyTank prefab, params Vector3[] at)
    {
        WavesRandomizerContainer wave = new WavesRandomizerContainer { waveDuration = duration };
        // One preset with one spawn point per position and the same prefab at each; with no
        // positions, as in Wave(1.5f, null), the preset is empty and the wave spawns nothing.
        wave.randomWavesContainer.Add(new WavePreset
        {
            enemies = Array.ConvertAll(at, p => prefab),
            spawnPoints = Array.ConvertAll(at, p => Child("SpawnPoint", null, p))
        });
        return wave;
    }

    // Player data with the hero's tank and two levels, then the level and the in-game menu loaded.
    // With waves, the level has a SuperWaveSpawner and the menu its WavesProgressBar.
    void Battle(Func<WavesRandomizerContainer[]> waves, Action<HeroTank> heroExtras = null)
    {
        HeroTank prefab = HeroPrefab(100, 10f);
        prefab.heroParams.moveSpeed = 5f;
        prefab.reloadDuration = 0.2f;
        prefab.bulletPrefab = Shot<BaseBullet>("BulletHero");
        prefab.bulletPrefab.damage = 10;
        // Runs before Player, so anything added here is on the prefab the player data receives.
        heroExtras?.Invoke(prefab);
        // Both levels show the first skill button, which HudPausesResumesAndLeaves checks, and the
        // second level gives the win screen's next-level button somewhere to go.
        Player(prefab, new LevelInfo { nameScene = "Level1", isShowButtonSkill1 = true }, new LevelInfo { nameScene = "Level2", isShowButtonSkill1 = true });
        // A single Drop chest worth 50 gold, the amount the chest test expects after one open.
        HeroTanksManager.instance.chests = new[] { new ChestInfo { typeChest = TypeChest.Drop, lootFromLevels = new[] { new LootChestInfo { countGold = 50 } } } };

        // The builder runs at load time, so waves() is called afresh each time Level1 is built,
        // including after a restart.
        Engine.RegisterScene("Level1", () =>
        {
            Level();
            if (waves != null)
                Make<SuperWaveSpawner>("SuperWaveSpawner", s => s.waves.AddRange(waves()));
        });
        Engine.RegisterScene("InGameMenu", BuildMenu);
        // The spawner's counters are static and would otherwise carry over from an earlier test.
        SuperWaveSpawner.ResetValues();
        LoadingScreenManager.LoadScenes("Level1", "InGameMenu", Color.black);
        // One step lets both scenes build, so the menu can be looked up next.
        Engine.Step();
        menu = All<MenuInGame>()[0];
    }

    /// <summary>
    /// Builds the in-game menu with the parts its code reaches for: skill button behaviours, an
    /// Animation on the progress point, a game-over panel with a repair button, and a win panel
    /// with two chest buttons and a drop-chest loot view.
    /// </summary>
    static void BuildMenu()
    {
        Make<MenuInGame>("MenuInGame", m =>
        {
            m.gameObject.AddComponent<CanvasScaler>();
            m.buttonSkill1.AddComponent<ButtonWithSkill>();
            m.buttonSkill2.AddComponent<ButtonWithSkill>();
            m.waveProgressBarPoint.gameObject.AddComponent<Animation>();
            m.gameOverPanel = Make<GameOverUI>("GameOverPanel", null, m.transform);
            RepairButton(m.gameOverPanel.transform);
            m.winPanel1 = Make<WinUI>("WinPanel", w =>
            {
                Transform chests = Child("Chests", w.transform);
                Set(w, "buttonChest1", ChestButton(chests));
                Set(w, "buttonChest2", ChestButton(chests));
                w.chestLoot = Loot(TypeChest.Drop, w.transform);
            }, m.transform);
        });
        // Relies on Level1 having been built first, as LoadScenes is given the level before the
        // menu; with Battle(null) no progress bar is made.
        if (All<SuperWaveSpawner>().Length > 0)
            new GameObject("WavesProgressBar").AddComponent<WavesProgressBar>();
    }

    static ButtonRepair RepairButton(Transform parent)
    {
        // Parent may be null, as in the price test, which makes a loose button for each try count.
        return Make<ButtonRepair>("ButtonRepair", Clickable, parent);
    }

    static GameObject ChestButton(Transform parent)
    {
        return Make<ButtonChest>("ButtonChest", c =>
        {
            // Fills the chest button's private fields by name.
            Set(c, "animator", c.gameObject.AddComponent<Animator>());
            Set(c, "ps", c.gameObject.AddComponent<ParticleSystem>());
            Set(c, "rTrans", c.gameObject.AddComponent<RectTransform>());
        }, parent).gameObject;
    }

    EnemyTank NearHero(EnemyTank prefab, Vector3 offset)
    {
        // Spawns relative to the hero's current position, not the world origin.
        return Spawn(prefab, hero.transform.position + offset);
    }

    [Fact]
    public void WavesRunToAWin()
    {
        EnemyTank enemy = EnemyPrefab();
        Battle(() => new[] { Wave(1f, enemy, new Vector3(0, 0, 5)), Wave(1f, enemy, new Vector3(5, 0, 0)) });
        // Two steps let the first wave spawn its single enemy; the wave index stays 0 until that
        // wave's 1 s ends.
        Engine.Step(2);
        Assert.Single(GameManager.instance.enemies);
        Assert.Equal(0, SuperWaveSpawner.currentWaveIndex);

        // After 1.1 s the second wave has started, so one of two waves is done and the bar reads
        // about half.
        Engine.Run(1.1f);
        Assert.Equal(1, SuperWaveSpawner.currentWaveIndex);
        Assert.InRange(menu.waveProgressBarImage.fillAmount, 0.5f, 0.6f);
        Assert.True(SuperWaveSpawner.isGenerateFirstChest);
        Assert.False(SuperWaveSpawner.isGenerateSecondChest);

        // The win panel must appear within five seconds; two kills give two dropped chests, and
        // the enemy counter text reads zero.
        Assert.True(Engine.RunUntil(() => menu.winPanel1.gameObject.activeSelf, 5f));
        Assert.Equal(2, SuperWaveSpawner.killedEnemies);
        Assert.Equal(2, SuperWaveSpawner.GetCountChestDroped());
        Assert.True(SuperWaveSpawner.instance.timeSpent >= 2f);
        Assert.Equal("0", menu.textCountEnemies.text);
    }

    [Fact]
    public void HudPausesResumesAndLeaves()
    {
        EnemyTank enemy = EnemyPrefab();
        // A 100 s wave keeps the battle running; its two enemies stand 30 units away.
        Battle(() => new[] { Wave(100f, enemy, new Vector3(0, 0, 30), new Vector3(0, 0, -30)) });
        Engine.Step(2);
        Assert.True(menu.buttonSkill1.activeSelf);
        Assert.False(menu.buttonSkill2.activeSelf);
        Assert.Equal("2", menu.textCountEnemies.text);

        // Escape toggles the pause panel: the first press shows it and stops time, the second
        // hides it and clears the pause flag.
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.True(menu.pausePanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.False(menu.pausePanel.activeSelf);
        Assert.False(GameManager.instance.isPauseGame);

        // The debug panel also pauses the game, and ClickPlay closes it and sets the time scale
        // back to 1.
        menu.ClickDebugParams();
        Assert.True(menu.debugParamsPanel.activeSelf);
        Assert.True(GameManager.instance.isPauseGame);
        menu.ClickPlay();
        Assert.False(menu.debugParamsPanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Restart shows one interstitial ad, clears the kill counter and reloads the level and
        // menu, leaving two scenes loaded.
        SuperWaveSpawner.killedEnemies = 4;
        menu.ClickRestart();
        Engine.Step(2);
        Assert.Equal(1, HZInterstitialAd.showCount);
        Assert.Equal(0, SuperWaveSpawner.killedEnemies);
        Assert.Equal(2, SceneManager.sceneCount);

        // From the pause panel the menu shows no ad.
        menu = All<MenuInGame>()[0];
        menu.ClickPause();
        menu.ClickMenu();
        // One step is enough to reach the main scene, with time running again at scale 1.
        Engine.Step();
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1, HZInterstitialAd.showCount);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void WinScreenShowsStatsChestsAndPacesAds()
    {
        // No positions, so this wave spawns no enemies and the win comes when its 1.5 s end; the
        // damage and kill figures are set by hand for the panel to show.
        Battle(() => new[] { Wave(1.5f, null) });
        GameManager.instance.damageGiven = 120;
        SuperWaveSpawner.killedEnemies = 3;
        WinUI win = menu.winPanel1;
        Assert.True(Engine.RunUntil(() => win.gameObject.activeSelf, 2f));
        Engine.Step();
        Assert.Equal("120", win.damageText.text);
        Assert.Equal("3", win.killedEnemiesText.text);
        // The time text is formatted as hours, minutes and seconds.
        Assert.Equal("00:00:02", win.timeText.text);
        // The win adds two drop chests, makes the hero immortal and moves the player on to level
        // 2.
        Assert.Equal(2, player.inventory.chests[0].count);
        Assert.True(hero.heroParams.isImmortal);
        Assert.Equal(2, player.GetCurrentLevel());
        Engine.Run(1f);
        // One second after the win the music has faded down to about 0.2.
        Assert.InRange(SoundManager.instance._music.volume, 0.18f, 0.2f);

        // Leaving for the menu shows an ad and puts the ad restore time at about 360 s.
        win.ClickMenu();
        Assert.Equal(1, HZInterstitialAd.showCount);
        Assert.InRange(AdsManager.InterstitialAdsTimeRestored(), 358f, 360f);
        // With the chest loot marked rewarded, the next-level button shows no further ad, yet the
        // restore time reads about 480 s, 120 s more.
        win.chestLoot.rewarded = true;
        // Level2 is registered only now, as no earlier load needed it.
        Engine.RegisterScene("Level2", Level);
        win.ClickNextLevel();
        Assert.Equal(1, HZInterstitialAd.showCount);
        Assert.InRange(AdsManager.InterstitialAdsTimeRestored(), 478f, 480f);
        Engine.Step();
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Equal(0, SuperWaveSpawner.killedEnemies);
        // The next level's track comes back at full volume.
        Engine.Run(2.5f);
        Assert.Same(SoundManager.instance.inGameMusic[0], SoundManager.instance._music.clip);
        Assert.True(SoundManager.instance._music.volume >= 1f);
    }

    [Fact]
    public void GameOverThenRepairResumesTheLostWave()
    {
        // The hero dies 1 s before the first wave ends; the waves go on behind the panel.
        Battle(() => new[] { Wave(2f, null), Wave(100f, null), Wave(100f, null) });
        Engine.Run(1f);
        hero.TakeDamage(1000, null);
        Assert.False(GameManager.isHeroAlive);
        // By 2.9 s in total the first wave has ended yet the panel is still hidden; it shows by
        // 3.1 s, and the game is paused.
        Engine.Run(1.9f);
        Assert.False(menu.gameOverPanel.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.True(menu.gameOverPanel.gameObject.activeSelf);
        Assert.True(GameManager.instance.isPauseGame);

        Engine.Step();
        ButtonRepair repair = menu.gameOverPanel.GetComponentInChildren<ButtonRepair>();
        // With no tries yet the price is 20 gems; the button is disabled, so a click leaves the
        // try count at 0.
        Assert.Equal("20", repair.textPrice.text);
        Assert.False(repair.GetComponent<Button>().interactable);
        repair.Click();
        Assert.Equal(0, SuperWaveSpawner.numberTryRepair);

        // 25 gems pay the 20 price, leaving 5; two steps later the hero lives again, the wave
        // index is back at 0 and time runs at scale 1.
        player.inventory.gems = 25;
        repair.Click();
        Assert.Equal(5, player.inventory.gems);
        Engine.Step(2);
        Assert.True(GameManager.isHeroAlive);
        Assert.Equal(0, SuperWaveSpawner.currentWaveIndex);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void WinBeforeTheGameOverPanelTakesPrecedence()
    {
        // The hero dies at 0.5 s, before the 1 s wave ends; the win panel must show, and two more
        // seconds must not bring up the game-over panel.
        Battle(() => new[] { Wave(1f, null) });
        Engine.Run(0.5f);
        hero.TakeDamage(1000, null);
        Assert.True(Engine.RunUntil(() => menu.winPanel1.gameObject.activeSelf, 1f));
        Engine.Run(2f);
        Assert.False(menu.gameOverPanel.gameObject.activeSelf);
    }

    [Fact]
    public void RepairPriceRisesWithEachTry()
    {
        Battle(null);
        player.inventory.gems = 80;
        // Expected price for each try count from 0 to 5, the last two equal. With 80 gems the
        // button is interactable for prices up to 80, so for the first four counts only.
        int[] prices = { 20, 32, 50, 80, 130, 130 };
        for (int i = 0; i < prices.Length; i++)
        {
            // A new button is made for each count and stepped once before its price text is read.
            SuperWaveSpawner.numberTryRepair = i;
            ButtonRepair repair = RepairButton(null);
            Engine.Step();
            Assert.Equal(prices[i].ToString(), repair.textPrice.text);
            Assert.Equal(prices[i] <= 80, repair.GetComponent<Button>().interactable);
        }
    }

    [Fact]
    public void ChestOnWinScreenOpensOnce()
    {
        // A 0 s wave wins at once; the second click must grant no more gold and use no second
        // chest.
        Battle(() => new[] { Wave(0f, null) });
        Engine.RunUntil(() => menu.winPanel1.gameObject.activeSelf, 1f);
        Engine.Step();
        ButtonChest chest = menu.winPanel1.GetComponentInChildren<ButtonChest>();
        chest.Click();
        chest.Click();
        // 50 gold matches the chest set up in Battle; one chest is left in the inventory and the
        // loot list holds one entry.
        Assert.Equal(50, player.inventory.gold);
        Assert.Equal(1, player.inventory.chests[0].count);
        Assert.Equal(1, menu.winPanel1.chestLoot.scrollRect.content.childCount);
        // 3.5 s later the chest group is hidden.
        Engine.Run(3.5f);
        Assert.False(chest.transform.parent.gameObject.activeSelf);
    }

    static PointerEventData At(float x, float y)
    {
        // Only the position is set; no event system is attached.
        return new PointerEventData(null) { position = new Vector2(x, y) };
    }

    [Fact]
    public void JoysticksSteerTheHero()
    {
        Battle(null);
        // The first joystick's centre sits at (100, 100).
        MoveJoystick joystick = Make<MoveJoystick>("MoveJoystick", j => j.centerJoystick.rectTransform.position = new Vector3(100, 100, 0));
        Engine.Step();

        // A 50-unit offset right becomes 0.5 on x; a drag 300 up becomes exactly one unit on z, so
        // screen y maps to world z and the direction is expected to be capped at length 1. Release
        // zeroes it.
        joystick.OnPointerDown(At(150, 100));
        Assert.True(hero.isJoystickActive);
        Assert.Equal(new Vector3(0.5f, 0, 0), hero.joystickDir);
        joystick.OnDrag(At(100, 400));
        Assert.Equal(new Vector3(0, 0, 1), hero.joystickDir);
        joystick.OnPointerUp(At(100, 400));
        Assert.Equal(Vector3.zero, hero.joystickDir);
        Assert.False(hero.isJoystickActive);

        // The second joystick's background moves within a 200 by 200 area around (200, 200), rests
        // at (50, 50) with size 100, and carries the centre knob as its child.
        MoveJoystick2 joystick2 = Make<MoveJoystick2>("MoveJoystick2", j =>
        {
            j.accessMoveRect = Make<RectTransform>("Area", null, j.transform);
            j.accessMoveRect.position = new Vector3(200, 200, 0);
            j.accessMoveRect.sizeDelta = new Vector2(200, 200);
            j.bkgJoystick.rectTransform.position = new Vector3(50, 50, 0);
            j.bkgJoystick.rectTransform.sizeDelta = new Vector2(100, 100);
            j.centerJoystick.transform.SetParent(j.bkgJoystick.transform);
            j.centerJoystick.rectTransform.position = new Vector3(50, 50, 0);
        });
        Engine.Step();

        // A press inside the area moves the background to the press point and leaves the direction
        // at zero; a 25-unit drag up, half of half the background's 100 width, gives 0.5 on z.
        joystick2.OnPointerDown(At(250, 120));
        Assert.Equal(new Vector3(250, 120, 0), joystick2.bkgJoystick.rectTransform.position);
        Assert.Equal(Vector3.zero, hero.joystickDir);
        joystick2.OnDrag(At(250, 145));
        Assert.Equal(new Vector3(0, 0, 0.5f), hero.joystickDir);
        // Release puts the background back at its rest position and zeroes the direction.
        joystick2.OnPointerUp(At(0, 0));
        Assert.Equal(new Vector3(50, 50, 0), joystick2.bkgJoystick.rectTransform.position);
        Assert.Equal(Vector3.zero, hero.joystickDir);

        // A press outside the area puts the background at (100, 300), the nearest corner of a
        // 200-wide box around (200, 200).
        joystick2.OnPointerDown(At(0, 400));
        Assert.Equal(new Vector3(100, 300, 0), joystick2.bkgJoystick.rectTransform.position);
    }

    [Fact]
    public void PauseStopsGameElementsAndResumeRestoresVelocity()
    {
        Battle(null);
        // The hero is steered along +x at its moveSpeed of 5.
        hero.joystickDir = new Vector3(1, 0, 0);
        Engine.Step(2);
        // While paused the hero stays put with a kinematic rigidbody; resuming brings back the
        // 5-unit velocity along x it had before.
        GameManager.instance.PauseGame();
        Vector3 paused = hero.transform.position;
        Engine.Step(10);
        Assert.Equal(paused, hero.transform.position);
        Assert.True(hero.rigidBody.isKinematic);

        GameManager.instance.ResumeGame();
        Assert.False(hero.rigidBody.isKinematic);
        Assert.Equal(new Vector3(5, 0, 0), hero.rigidBody.velocity);
        Engine.Step(10);
        Assert.True(hero.transform.position.x > paused.x + 0.9f);
    }

    [Fact]
    public void HeroMovesFiresTakesDamageAndDies()
    {
        Battle(null);
        hero.joystickDir = new Vector3(1, 0, 0);
        // At 5 units a second, 1 s of travel puts x near 5, and the hero turns to face +x.
        Engine.Run(1f);
        Assert.InRange(hero.transform.position.x, 4.7f, 5.1f);
        Assert.True(Vector3.Angle(hero.transform.forward, Vector3.right) < 1f);

        hero.joystickDir = Vector3.zero;
        // Two 10-damage hits destroy the near enemy for a damage total of 20; the one 20 units
        // away must still exist after 3 s.
        EnemyTank near = NearHero(EnemyPrefab(), new Vector3(0, 0, 5));
        EnemyTank far = NearHero(EnemyPrefab(), new Vector3(0, 0, 20));
        Assert.True(Engine.RunUntil(() => near == null, 3f));
        Assert.NotNull(far);
        Assert.Equal(20, GameManager.instance.damageGiven);

        // 15 damage doubled by the factor is 30; the shield takes 10 and health drops by 20 to 80.
        // Immortality blocks 100 damage; then 40 doubled is 80, the whole remaining health, so the
        // hero dies and the game-over panel shows 2.1 s later.
        hero.heroParams.energyShield = 10;
        hero.koefIncomeDamage = 2f;
        hero.TakeDamage(15, null);
        Assert.Equal(0, hero.heroParams.energyShield);
        Assert.Equal(80f, hero.GetCurrentHealth());
        hero.heroParams.isImmortal = true;
        hero.TakeDamage(100, null);
        Assert.Equal(80f, hero.GetCurrentHealth());
        hero.heroParams.isImmortal = false;
        hero.TakeDamage(40, null);
        Assert.False(GameManager.isHeroAlive);
        Engine.Run(2.1f);
        Assert.True(menu.gameOverPanel.gameObject.activeSelf);
    }

    [Fact]
    public void SkillButtonsHoldTheHeroSkillsAndFire()
    {
        // Gives the hero prefab a DamageX2Skill with a 1 s cooldown and a 10 s effect.
        Battle(null, h =>
        {
            DamageX2Skill skill = h.gameObject.AddComponent<DamageX2Skill>();
            skill.cooldown = 1f;
            skill.timeDuration = 10f;
            skill.doubleDamageAura = Prefab<ParticleSystem>("Aura");
            skill.doubleDamageGunFX = Prefab<ParticleSystem>("GunFX");
        });
        Engine.Step();
        ButtonWithSkill button = menu.buttonSkill1.GetComponent<ButtonWithSkill>();
        // The first skill button holds the hero's skill; the second holds none.
        Assert.Same(hero.GetComponent<DamageX2Skill>(), button.GetSkill());
        Assert.Null(menu.buttonSkill2.GetComponent<ButtonWithSkill>().GetSkill());

        // The second click falls inside the cooldown and changes nothing; after 1.1 s a third
        // click doubles again, to 4, while the first 10 s effect still runs.
        button.Click();
        button.Click();
        Assert.Equal(2f, hero.heroParams.koefAttackDamage);
        Engine.Run(1.1f);
        button.Click();
        Assert.Equal(4f, hero.heroParams.koefAttackDamage);
    }

    [Fact]
    public void DamageDealerHuntsShootsAndDies()
    {
        Battle(null);
        // The hero does not fire, so only the enemy's attack plays out.
        hero.enabledAttack = false;
        DamageDealerEnemyTank prefab = Enemy<DamageDealerEnemyTank>(10f);
        prefab.agent.speed = 5f;
        prefab.shotgunBulletPrefab = prefab.bulletPrefab = Shot<BaseBullet>("EnemyBullets");
        prefab.turretRotationSpeed = 360f;
        // Starts 25 units away; within 10 s it must have closed to under 10 units and hurt the
        // hero.
        DamageDealerEnemyTank enemy = Spawn(prefab, hero.transform.position + new Vector3(0, 0, 25));

        Assert.True(Engine.RunUntil(() => hero.GetCurrentHealth() < 100f, 10f));
        Assert.True(Vector3.Distance(enemy.transform.position, hero.transform.position) < 10f);

        // Killing it removes it from the enemy list and counts a kill at once; the object is gone
        // after the next step.
        enemy.TakeDamage(enemy.health, null);
        Assert.Empty(GameManager.instance.enemies);
        Assert.Equal(1, SuperWaveSpawner.killedEnemies);
        Engine.Step();
        Assert.True(enemy == null);
    }

    [Fact]
    public void EnemyStaysRootedUntilItsLastEffectEnds()
    {
        Battle(null);
        EnemyTank enemy = NearHero(EnemyPrefab(), new Vector3(0, 0, 30));
        Engine.Step();
        // EMP for 1 s and freeze for 2 s: the EMP's silence ends by 1.1 s, but the root stays
        // until the freeze ends, and only then does the agent move again.
        enemy.AddStatusEffect(1f, EnemyTank.StatusEffect.emp);
        enemy.AddStatusEffect(2f, EnemyTank.StatusEffect.freeze);
        Assert.True(enemy.isSilinced && enemy.isRooted && enemy.agent.isStopped);
        Engine.Run(1.1f);
        Assert.False(enemy.isSilinced);
        Assert.True(enemy.isRooted);
        Engine.Run(1f);
        Assert.False(enemy.isRooted || enemy.agent.isStopped);
    }

    [Fact]
    public void NavMeshTestMoveFollowsItsTarget()
    {
        // Runs without Battle: a bare agent steered by NavMeshTestMove.
        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(10, 0, 0);
        GameObject mover = new GameObject("Mover");
        mover.AddComponent<NavMeshAgent>().speed = 5f;
        mover.AddComponent<NavMeshTestMove>().target = target;
        // At speed 5, 1 s brings x near 5; after the target moves, the mover must reach it within
        // 3 s.
        Engine.Run(1f);
        Assert.InRange(mover.transform.position.x, 4.5f, 5.5f);
        target.position = new Vector3(0, 0, 10);
        Assert.True(Engine.RunUntil(() => Vector3.Distance(mover.transform.position, target.position) < 0.1f, 3f));
    }

    [Fact]
    public void FireTrapCyclesAndBurnsTanksInside()
    {
        Battle(null);
        hero.enabledAttack = false;
        DamageDealerEnemyTank enemy = Enemy<DamageDealerEnemyTank>();
        enemy.shotgunBulletPrefab = enemy.bulletPrefab = Shot<BaseBullet>("EnemyBullets");
        enemy = Spawn(enemy, new Vector3(0, 0, 3));
        // Trap timing is a 1 s pause, a 0.5 s warning and 1 s of fire, with a burn of 10 per
        // second for 1 s dealt every 0.5 s; its trigger box starts disabled.
        BoxCollider col = Make<FireTrap>("FireTrap", trap =>
        {
            BoxCollider box = trap.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.enabled = false;
            box.size = new Vector3(4, 2, 8);
            Set(trap, "m_col", box);
            Set(trap, "firePS", trap.gameObject.AddComponent<ParticleSystem>());
            Set(trap, "pause", 1f);
            Set(trap, "warning", 0.5f);
            Set(trap, "duration", 1f);
            Set(trap, "dotDps", 10);
            Set(trap, "dotDuration", 1f);
            Set(trap, "dotInterval", 0.5f);
        }).GetComponent<BoxCollider>();

        // At 1.4 s the trap has not burned yet: collider off, hero unhurt.
        Engine.Run(1.4f);
        Assert.False(col.enabled);
        Assert.Equal(100f, hero.GetCurrentHealth());
        // Blindness mid-burn stops the enemy's own coroutines, not the burn.
        Engine.Run(0.7f);
        enemy.AddStatusEffect(1f, EnemyTank.StatusEffect.blind);
        // Half a second later both tanks have lost 10, the burn's 10 per second over 1 s, and the
        // collider is off again.
        Engine.Run(0.5f);
        Assert.Equal(90f, hero.GetCurrentHealth());
        Assert.Equal(90, enemy.health);
        Assert.False(col.enabled);
        // Another 2.6 s brings a second burn that takes 10 more from the hero.
        Engine.Run(2.6f);
        Assert.Equal(80f, hero.GetCurrentHealth());
    }
}
