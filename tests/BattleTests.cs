using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The battle's jobs. Player data is made as the main scene leaves it; the level and in-game menu
/// scenes are registered and loaded the way ClickBattle loads them.
/// </summary>
public class BattleTests : WorldTest
{
    HeroTank hero;
    MenuInGame menu;

    // Inspector fields that are private in the game's classes.
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    static GameObject Inactive(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent);
        return go;
    }

    static BaseBullet BulletPrefab(string layer, int damage)
    {
        GameObject go = Engine.CreatePrefab("Bullet");
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<SphereCollider>().radius = 0.1f;
        go.GetComponent<SphereCollider>().isTrigger = true;
        BaseBullet bullet = go.AddComponent<BaseBullet>();
        bullet.m_rb = go.AddComponent<Rigidbody>();
        bullet.m_rb.useGravity = false;
        bullet.damage = damage;
        bullet.startSpeed = 10f;
        return bullet;
    }

    // A tank body: tag, layer, a 2x2x2 box, and a turret with the gun 1.5 ahead.
    static T TankPrefab<T>(string tag, string layer) where T : BaseTank
    {
        GameObject go = Engine.CreatePrefab(tag);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        T tank = go.AddComponent<T>();
        tank.turret = new GameObject("Turret").transform;
        tank.turret.SetParent(go.transform);
        tank.spawnerBulletTransform = new GameObject("Gun").transform;
        tank.spawnerBulletTransform.SetParent(tank.turret);
        tank.spawnerBulletTransform.localPosition = new Vector3(0, 0, 1.5f);
        tank.shootFX = go.AddComponent<ParticleSystem>();
        tank.soundSource = go.AddComponent<AudioSource>();
        tank.attackRadius = 10f;
        return tank;
    }

    static EnemyTank EnemyPrefab()
    {
        EnemyTank enemy = TankPrefab<EnemyTank>("Enemy", "Enemies");
        enemy.agent = enemy.gameObject.AddComponent<NavMeshAgent>();
        enemy.health = 20;
        return enemy;
    }

    static WavesRandomizerContainer Wave(float duration, EnemyTank prefab, params Vector3[] at)
    {
        WavePreset preset = new WavePreset { enemies = new EnemyTank[at.Length], spawnPoints = new Transform[at.Length] };
        for (int i = 0; i < at.Length; i++)
        {
            preset.enemies[i] = prefab;
            preset.spawnPoints[i] = new GameObject("SpawnPoint").transform;
            preset.spawnPoints[i].position = at[i];
        }
        WavesRandomizerContainer wave = new WavesRandomizerContainer { waveDuration = duration };
        wave.randomWavesContainer.Add(preset);
        return wave;
    }

    /// <summary>
    /// Player data with one tank, SoundManager, the two scenes, then the level loaded. With waves,
    /// the level has a SuperWaveSpawner and the menu its WavesProgressBar.
    /// </summary>
    void Battle(Func<WavesRandomizerContainer[]> waves, Action<HeroTank> heroExtras = null)
    {
        GameObject sound = Inactive("SoundManager");
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        soundManager._music = sound.AddComponent<AudioSource>();
        soundManager._sound = sound.AddComponent<AudioSource>();
        sound.SetActive(true);

        HeroTank heroPrefab = TankPrefab<HeroTank>("Hero", "Hero");
        heroPrefab.rigidBody = heroPrefab.gameObject.AddComponent<Rigidbody>();
        heroPrefab.rigidBody.useGravity = false;
        heroPrefab.heroParams = new HeroParams { health = 100, moveSpeed = 5f };
        heroPrefab.reloadDuration = 0.2f;
        heroPrefab.bulletPrefab = BulletPrefab("BulletHero", 10);
        heroExtras?.Invoke(heroPrefab);

        GameObject tanks = Inactive("HeroTanksManager");
        HeroTanksManager tanksManager = tanks.AddComponent<HeroTanksManager>();
        tanksManager.tanks = new[] { new TankInfo { id = "t1", prefab = heroPrefab.gameObject } };
        LootChestInfo loot = new LootChestInfo { countGold = 50 };
        tanksManager.chests = new[] { new ChestInfo { typeChest = TypeChest.Drop, lootFromLevels = new[] { loot } } };
        tanks.SetActive(true);

        GameObject player = Inactive("PlayerManager");
        player.AddComponent<PlayerManager>().levels = new[]
        {
            new LevelInfo { nameScene = "Level1", isShowButtonSkill1 = true },
            new LevelInfo { nameScene = "Level2", isShowButtonSkill1 = true }
        };
        player.SetActive(true);
        PlayerManager.instance.garage.selectedPlayTankId = "t1";

        Engine.RegisterScene("Level1", () =>
        {
            new GameObject("GameManager").AddComponent<GameManager>();
            if (waves != null)
            {
                GameObject spawner = Inactive("SuperWaveSpawner");
                spawner.AddComponent<SuperWaveSpawner>().waves.AddRange(waves());
                spawner.SetActive(true);
            }
        });
        Engine.RegisterScene("InGameMenu", BuildMenu);

        SuperWaveSpawner.ResetValues();
        LoadingScreenManager.LoadScenes("Level1", "InGameMenu", Color.black);
        Engine.Step();
        hero = GameManager.instance.hero;
        menu = UnityEngine.Object.FindObjectOfType<MenuInGame>();
    }

    static void BuildMenu()
    {
        GameObject go = Inactive("MenuInGame");
        MenuInGame m = go.AddComponent<MenuInGame>();
        go.AddComponent<CanvasScaler>();
        m.buttonSkill1 = Make<ButtonWithSkill>("ButtonSkill1", go.transform).gameObject;
        m.buttonSkill2 = Make<ButtonWithSkill>("ButtonSkill2", go.transform).gameObject;
        m.buttonPerkUpgrade = new GameObject("ButtonPerk");
        m.waveProgressBarImage = Make<Image>("ProgressBar", go.transform);
        m.waveProgressBarPoint = Make<Image>("ProgressPoint", go.transform);
        m.waveProgressBarPoint.gameObject.AddComponent<Animation>();
        m.mainPanel = new GameObject("MainPanel");
        m.upgradePanel = new GameObject("UpgradePanel");
        m.pausePanel = new GameObject("PausePanel");
        m.debugParamsPanel = new GameObject("DebugPanel");
        m.textCountEnemies = Make<Text>("CountEnemies", go.transform);

        m.gameOverPanel = Make<GameOverUI>("GameOverPanel", go.transform);
        RepairButton(m.gameOverPanel.transform);

        GameObject win = Inactive("WinPanel", go.transform);
        m.winPanel1 = win.AddComponent<WinUI>();
        m.winPanel1.damageText = Make<Text>("Damage", win.transform);
        m.winPanel1.timeText = Make<Text>("Time", win.transform);
        m.winPanel1.killedEnemiesText = Make<Text>("Killed", win.transform);
        GameObject chests = new GameObject("Chests");
        chests.transform.SetParent(win.transform);
        Set(m.winPanel1, "buttonChest1", ChestButton(chests.transform));
        Set(m.winPanel1, "buttonChest2", ChestButton(chests.transform));
        GameObject content = new GameObject("ChestsContent");
        content.transform.SetParent(win.transform);
        Set(m.winPanel1, "chestsContentObject", content);
        m.winPanel1.chestLoot = Make<ChestLoot>("ChestLoot", content.transform);
        m.winPanel1.chestLoot.typeChest = TypeChest.Drop;
        m.winPanel1.chestLoot.scrollRect = Make<ScrollRect>("Scroll", content.transform);
        m.winPanel1.chestLoot.scrollRect.content = Make<RectTransform>("Content", content.transform);
        m.winPanel1.chestLoot.prefabLootChestCell = Engine.CreatePrefab("Cell").AddComponent<RectTransform>();
        win.SetActive(true);
        go.SetActive(true);

        if (UnityEngine.Object.FindObjectOfType<SuperWaveSpawner>())
            new GameObject("WavesProgressBar").AddComponent<WavesProgressBar>();
    }

    static ButtonRepair RepairButton(Transform parent)
    {
        GameObject go = Inactive("ButtonRepair", parent);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        ButtonRepair repair = go.AddComponent<ButtonRepair>();
        repair.textPrice = Make<Text>("Price", go.transform);
        repair.textName = Make<Text>("Name", go.transform);
        repair.imageIcon = Make<Image>("Icon", go.transform);
        go.SetActive(true);
        return repair;
    }

    static GameObject ChestButton(Transform parent)
    {
        GameObject go = Inactive("ButtonChest", parent);
        ButtonChest chest = go.AddComponent<ButtonChest>();
        Set(chest, "animator", go.AddComponent<Animator>());
        Set(chest, "ps", go.AddComponent<ParticleSystem>());
        Set(chest, "rTrans", go.AddComponent<RectTransform>());
        return go;
    }

    EnemyTank Spawn(EnemyTank prefab, Vector3 offset)
    {
        return UnityEngine.Object.Instantiate(prefab, hero.transform.position + offset, Quaternion.identity);
    }

    [Fact]
    public void WavesRunToAWin()
    {
        EnemyTank enemy = EnemyPrefab();
        Battle(() => new[] { Wave(1f, enemy, new Vector3(0, 0, 5)), Wave(1f, enemy, new Vector3(5, 0, 0)) });
        Engine.Step(2);
        Assert.Single(GameManager.instance.enemies);
        Assert.Equal(0, SuperWaveSpawner.currentWaveIndex);

        Engine.Run(1.1f);
        Assert.Equal(1, SuperWaveSpawner.currentWaveIndex);
        Assert.InRange(menu.waveProgressBarImage.fillAmount, 0.5f, 0.6f);
        Assert.True(SuperWaveSpawner.isGenerateFirstChest);
        Assert.False(SuperWaveSpawner.isGenerateSecondChest);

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
        Battle(() => new[] { Wave(100f, enemy, new Vector3(0, 0, 30), new Vector3(0, 0, -30)) });
        Engine.Step(2);
        Assert.True(menu.buttonSkill1.activeSelf);
        Assert.False(menu.buttonSkill2.activeSelf);
        Assert.Equal("2", menu.textCountEnemies.text);

        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.True(menu.pausePanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.False(menu.pausePanel.activeSelf);
        Assert.False(GameManager.instance.isPauseGame);

        menu.ClickDebugParams();
        Assert.True(menu.debugParamsPanel.activeSelf);
        Assert.True(GameManager.instance.isPauseGame);
        menu.ClickPlay();
        Assert.False(menu.debugParamsPanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        SuperWaveSpawner.killedEnemies = 4;
        int ads = Heyzap.HZInterstitialAd.showCount;
        menu.ClickRestart();
        Engine.Step(2);
        Assert.Equal(ads + 1, Heyzap.HZInterstitialAd.showCount);
        Assert.Equal(0, SuperWaveSpawner.killedEnemies);
        Assert.Equal(2, SceneManager.sceneCount);

        // From the pause panel the menu shows no ad.
        menu = UnityEngine.Object.FindObjectOfType<MenuInGame>();
        menu.ClickPause();
        menu.ClickMenu();
        Engine.Step();
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        Assert.Equal(ads + 1, Heyzap.HZInterstitialAd.showCount);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void WinScreenShowsStatsChestsAndPacesAds()
    {
        Battle(() => new[] { Wave(0f, null) });
        GameManager.instance.damageGiven = 120;
        SuperWaveSpawner.killedEnemies = 3;
        WinUI win = menu.winPanel1;
        Assert.True(Engine.RunUntil(() => win.gameObject.activeSelf, 1f));
        Engine.Step();
        Assert.Equal("120", win.damageText.text);
        Assert.Equal("3", win.killedEnemiesText.text);
        Assert.Equal("00:00:01", win.timeText.text);
        Assert.Equal(2, PlayerManager.instance.inventory.chests[0].count);
        Assert.True(hero.heroParams.isImmortal);
        Assert.Equal(2, PlayerManager.instance.GetCurrentLevel());

        int ads = Heyzap.HZInterstitialAd.showCount;
        win.ClickMenu();
        Assert.Equal(ads + 1, Heyzap.HZInterstitialAd.showCount);
        Assert.InRange(AdsManager.InterstitialAdsTimeRestored(), 358f, 360f);
        win.chestLoot.rewarded = true;
        win.ClickNextLevel();
        Assert.Equal(ads + 1, Heyzap.HZInterstitialAd.showCount);
        Assert.InRange(AdsManager.InterstitialAdsTimeRestored(), 478f, 480f);
        Engine.Step();
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GameOverThenRepairResumesTheLostWave()
    {
        Battle(() => new[] { Wave(1f, null), Wave(100f, null) });
        Engine.Run(1.5f);
        hero.TakeDamage(1000, null);
        Assert.False(GameManager.isHeroAlive);
        Engine.Run(1.9f);
        Assert.False(menu.gameOverPanel.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.True(menu.gameOverPanel.gameObject.activeSelf);
        Assert.True(GameManager.instance.isPauseGame);

        Engine.Step();
        ButtonRepair repair = menu.gameOverPanel.GetComponentInChildren<ButtonRepair>();
        Assert.Equal("20", repair.textPrice.text);
        Assert.False(repair.GetComponent<Button>().interactable);
        repair.Click();
        Assert.Equal(0, SuperWaveSpawner.numberTryRepair);

        PlayerManager.instance.inventory.gems = 25;
        repair.Click();
        Assert.Equal(5, PlayerManager.instance.inventory.gems);
        Engine.Step(2);
        Assert.True(GameManager.isHeroAlive);
        Assert.Equal(1, SuperWaveSpawner.currentWaveIndex);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void RepairPriceRisesWithEachTry()
    {
        Battle(null);
        PlayerManager.instance.inventory.gems = 80;
        int[] prices = { 20, 32, 50, 80, 130, 130 };
        for (int i = 0; i < prices.Length; i++)
        {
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
        Battle(() => new[] { Wave(0f, null) });
        Engine.RunUntil(() => menu.winPanel1.gameObject.activeSelf, 1f);
        Engine.Step();
        ButtonChest chest = menu.winPanel1.GetComponentInChildren<ButtonChest>();
        chest.Click();
        chest.Click();
        Assert.Equal(50, PlayerManager.instance.inventory.gold);
        Assert.Equal(1, PlayerManager.instance.inventory.chests[0].count);
        Assert.Equal(1, menu.winPanel1.chestLoot.scrollRect.content.childCount);
        Engine.Run(3.5f);
        Assert.False(chest.transform.parent.gameObject.activeSelf);
    }

    static PointerEventData At(float x, float y)
    {
        return new PointerEventData(null) { position = new Vector2(x, y) };
    }

    [Fact]
    public void JoysticksSteerTheHero()
    {
        Battle(null);
        GameObject stick = Inactive("MoveJoystick");
        MoveJoystick joystick = stick.AddComponent<MoveJoystick>();
        joystick.centerJoystick = Make<Image>("Center", stick.transform);
        joystick.centerJoystick.rectTransform.position = new Vector3(100, 100, 0);
        stick.SetActive(true);
        Engine.Step();

        joystick.OnPointerDown(At(150, 100));
        Assert.True(hero.isJoystickActive);
        Assert.Equal(new Vector3(0.5f, 0, 0), hero.joystickDir);
        joystick.OnDrag(At(100, 400));
        Assert.Equal(new Vector3(0, 0, 1), hero.joystickDir);
        joystick.OnPointerUp(At(100, 400));
        Assert.Equal(Vector3.zero, hero.joystickDir);
        Assert.False(hero.isJoystickActive);

        GameObject stick2 = Inactive("MoveJoystick2");
        MoveJoystick2 joystick2 = stick2.AddComponent<MoveJoystick2>();
        joystick2.accessMoveRect = Make<RectTransform>("Area", stick2.transform);
        joystick2.accessMoveRect.position = new Vector3(200, 200, 0);
        joystick2.accessMoveRect.sizeDelta = new Vector2(200, 200);
        joystick2.bkgJoystick = Make<Image>("Background", stick2.transform);
        joystick2.bkgJoystick.rectTransform.position = new Vector3(50, 50, 0);
        joystick2.bkgJoystick.rectTransform.sizeDelta = new Vector2(100, 100);
        joystick2.centerJoystick = Make<Image>("Center", joystick2.bkgJoystick.transform);
        joystick2.centerJoystick.rectTransform.position = new Vector3(50, 50, 0);
        stick2.SetActive(true);
        Engine.Step();

        joystick2.OnPointerDown(At(250, 120));
        Assert.Equal(new Vector3(250, 120, 0), joystick2.bkgJoystick.rectTransform.position);
        Assert.Equal(Vector3.zero, hero.joystickDir);
        joystick2.OnDrag(At(250, 145));
        Assert.Equal(new Vector3(0, 0, 0.5f), hero.joystickDir);
        joystick2.OnPointerUp(At(0, 0));
        Assert.Equal(new Vector3(50, 50, 0), joystick2.bkgJoystick.rectTransform.position);
        Assert.Equal(Vector3.zero, hero.joystickDir);

        joystick2.OnPointerDown(At(0, 400));
        Assert.Equal(new Vector3(100, 300, 0), joystick2.bkgJoystick.rectTransform.position);
    }

    [Fact]
    public void PauseStopsGameElementsAndResumeRestoresVelocity()
    {
        Battle(null);
        hero.joystickDir = new Vector3(1, 0, 0);
        Engine.Step(2);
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
        Engine.Run(1f);
        Assert.InRange(hero.transform.position.x, 4.7f, 5.1f);
        Assert.True(Vector3.Angle(hero.transform.forward, Vector3.right) < 1f);

        hero.joystickDir = Vector3.zero;
        EnemyTank near = Spawn(EnemyPrefab(), new Vector3(0, 0, 5));
        EnemyTank far = Spawn(EnemyPrefab(), new Vector3(0, 0, 20));
        Assert.True(Engine.RunUntil(() => near == null, 3f));
        Assert.NotNull(far);
        Assert.Equal(20, GameManager.instance.damageGiven);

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
        Battle(null, h =>
        {
            DamageX2Skill skill = h.gameObject.AddComponent<DamageX2Skill>();
            skill.cooldown = 1f;
            skill.timeDuration = 10f;
            skill.doubleDamageAura = Engine.CreatePrefab("Aura").AddComponent<ParticleSystem>();
            skill.doubleDamageGunFX = Engine.CreatePrefab("GunFX").AddComponent<ParticleSystem>();
        });
        Engine.Step();
        ButtonWithSkill button = menu.buttonSkill1.GetComponent<ButtonWithSkill>();
        Assert.Same(hero.GetComponent<DamageX2Skill>(), button.GetSkill());
        Assert.Null(menu.buttonSkill2.GetComponent<ButtonWithSkill>().GetSkill());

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
        hero.enabledAttack = false;
        DamageDealerEnemyTank prefab = TankPrefab<DamageDealerEnemyTank>("Enemy", "Enemies");
        prefab.agent = prefab.gameObject.AddComponent<NavMeshAgent>();
        prefab.agent.speed = 5f;
        prefab.bulletPrefab = BulletPrefab("EnemyBullets", 5);
        prefab.shotgunBulletPrefab = BulletPrefab("EnemyBullets", 1);
        prefab.turretRotationSpeed = 360f;
        DamageDealerEnemyTank enemy = (DamageDealerEnemyTank)Spawn(prefab, new Vector3(0, 0, 25));

        Assert.True(Engine.RunUntil(() => hero.GetCurrentHealth() < 100f, 10f));
        Assert.True(Vector3.Distance(enemy.transform.position, hero.transform.position) < 10f);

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
        EnemyTank enemy = Spawn(EnemyPrefab(), new Vector3(0, 0, 30));
        Engine.Step();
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
        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(10, 0, 0);
        GameObject mover = new GameObject("Mover");
        mover.AddComponent<NavMeshAgent>().speed = 5f;
        mover.AddComponent<NavMeshTestMove>().target = target;
        Engine.Run(1f);
        Assert.InRange(mover.transform.position.x, 4.5f, 5.5f);
        target.position = new Vector3(0, 0, 10);
        Assert.True(Engine.RunUntil(() => Vector3.Distance(mover.transform.position, target.position) < 0.1f, 3f));
    }

    [Fact]
    public void FireTrapCyclesAndBurnsATankInside()
    {
        Battle(null);
        GameObject go = Inactive("FireTrap");
        FireTrap trap = go.AddComponent<FireTrap>();
        BoxCollider col = go.AddComponent<BoxCollider>();
        col.isTrigger = true;
        col.enabled = false;
        col.size = new Vector3(4, 2, 4);
        Set(trap, "m_col", col);
        Set(trap, "firePS", go.AddComponent<ParticleSystem>());
        Set(trap, "pause", 1f);
        Set(trap, "warning", 0.5f);
        Set(trap, "duration", 1f);
        Set(trap, "dotDps", 10);
        Set(trap, "dotDuration", 1f);
        Set(trap, "dotInterval", 0.5f);
        go.SetActive(true);

        Engine.Run(1.4f);
        Assert.False(col.enabled);
        Assert.Equal(100f, hero.GetCurrentHealth());
        Engine.Run(1.2f);
        Assert.Equal(90f, hero.GetCurrentHealth());
        Assert.False(col.enabled);
        Engine.Run(2.6f);
        Assert.Equal(80f, hero.GetCurrentHealth());
    }
}
