/*
 * Builds one level by hand and plays it. Main sets the collision rules and the main-scene managers
 * first, then registers builders for the Level1 and InGameMenu scenes. The order matters:
 * GameManager.Awake in Level1 looks up the selected tank id through HeroTanksManager and
 * PlayerManager, so both must be active and the id set before the scenes load. Frames then run
 * until the menu's win or game-over panel becomes active. Each wave is printed as its enemies
 * appear, and a summary is printed at the end.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

// The start: does Unity's part for one level (the objects its scenes would hold, the frames),
// plays it to the win or game-over panel and prints what happened.
static class Program
{
    /// <summary>
    /// Creates a named object under parent and returns the new component, so a field such as
    /// menu.textCountEnemies is filled in one line.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The object starts inactive, so in Unity its added components don't run Awake until
    /// SetActive(true); callers fill their public fields in between.
    /// </summary>
    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The layer decides which side the bullet passes through, under the rules set at the top of
    /// Main; the sphere is a trigger, so it reports trigger events instead of colliding.
    /// </summary>
    static BaseBullet Bullet(string layer, int damage, float speed)
    {
        GameObject go = Engine.CreatePrefab("Bullet");
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<SphereCollider>().radius = 0.1f;
        go.GetComponent<SphereCollider>().isTrigger = true;
        BaseBullet bullet = go.AddComponent<BaseBullet>();
        bullet.m_rb = go.GetComponent<Rigidbody>();
        bullet.m_rb.useGravity = false;
        bullet.damage = damage;
        bullet.startSpeed = speed;
        bullet.radiusAttack = 15f;
        return bullet;
    }

    /// <summary>
    /// The Gun point is a child of the Turret, 1.5 units ahead of it, so turning the turret also
    /// moves the point that shots spawn from.
    /// </summary>
    static T Tank<T>(string tag, string layer) where T : BaseTank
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
        return tank;
    }

    /// <summary>
    /// The wave has one preset, where enemies[i] spawns at spawnPoints[i]; both arrays have
    /// at.Length entries, so two positions give two copies of prefab.
    /// </summary>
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

    static void Main()
    {
        // The project's layer collision matrix: shots pass their own side.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemyBullets"), LayerMask.NameToLayer("Enemies"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemyBullets"), LayerMask.NameToLayer("EnemyBullets"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("BulletHero"), LayerMask.NameToLayer("Hero"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("BulletHero"), LayerMask.NameToLayer("BulletHero"));

        // Main scene: sound and the player's data, one tank owned and selected.
        GameObject sound = Inactive("SoundManager");
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        soundManager._music = sound.AddComponent<AudioSource>();
        soundManager._sound = sound.AddComponent<AudioSource>();
        soundManager.inGameMusic = new[] { new AudioClip() };
        // The object is activated only after _music, _sound and inGameMusic are set.
        // GameManager.Start picks Random.Range(0, Length), which always gives index 0 when there
        // is one clip.
        sound.SetActive(true);

        HeroTank hero = Tank<HeroTank>("Hero", "Hero");
        hero.rigidBody = hero.gameObject.AddComponent<Rigidbody>();
        hero.rigidBody.useGravity = false;
        // Start takes the 0.3 s reload as its base and divides it by attackSpeed, which defaults
        // to 1. Each 10-damage shot therefore needs four hits to kill a 40-health enemy.
        hero.heroParams = new HeroParams { health = 300, moveSpeed = 5f };
        hero.reloadDuration = 0.3f;
        hero.attackRadius = 12f;
        hero.bulletPrefab = Bullet("BulletHero", 10, 15f);

        GameObject tanks = Inactive("HeroTanksManager");
        // TankInfo "tank1" points at the hero built above; GameManager.Awake looks this id up and
        // instantiates that object as the level's hero.
        tanks.AddComponent<HeroTanksManager>().tanks = new[] { new TankInfo { id = "tank1", name = "Tank", prefab = hero.gameObject } };
        tanks.SetActive(true);
        GameObject player = Inactive("PlayerManager");
        player.AddComponent<PlayerManager>().levels = new[] { new LevelInfo { nameScene = "Level1", isShowButtonSkill1 = true } };
        player.SetActive(true);
        // GameManager.Awake reads this id, so it has to be set before Level1 loads.
        PlayerManager.instance.garage.selectedPlayTankId = "tank1";

        DamageDealerEnemyTank enemy = Tank<DamageDealerEnemyTank>("Enemy", "Enemies");
        enemy.agent = enemy.gameObject.AddComponent<NavMeshAgent>();
        enemy.agent.speed = 3f;
        // Each enemy shot deals 4 damage, so the 300-health hero dies after 75 hits when it has no
        // energy shield.
        enemy.health = 40;
        enemy.attackRadius = 10f;
        enemy.reloadDuration = 1.5f;
        enemy.turretRotationSpeed = 180f;
        enemy.bulletPrefab = Bullet("EnemyBullets", 4, 10f);
        enemy.shotgunBulletPrefab = Bullet("EnemyBullets", 1, 10f);

        // The level scene: GameManager (it makes the hero) and the spawner with two waves.
        Engine.RegisterScene("Level1", () =>
        {
            // The component is added to an active object, so its Awake runs here and creates the
            // hero before the spawner is built.
            new GameObject("GameManager").AddComponent<GameManager>();
            GameObject spawner = Inactive("SuperWaveSpawner");
            // There are two 10-second waves: two enemies, then three.
            spawner.AddComponent<SuperWaveSpawner>().waves.AddRange(new[]
            {
                Wave(10f, enemy, new Vector3(0, 0, 20), new Vector3(15, 0, -15)),
                Wave(10f, enemy, new Vector3(-20, 0, 0), new Vector3(0, 0, -20), new Vector3(20, 0, 5))
            });
            spawner.SetActive(true);
        });

        // The in-game menu scene: HUD panels, win and game-over panels, progress bar.
        Engine.RegisterScene("InGameMenu", () =>
        {
            // The menu stays inactive until every panel and button reference is assigned.
            GameObject go = Inactive("MenuInGame");
            MenuInGame menu = go.AddComponent<MenuInGame>();
            menu.buttonSkill1 = Add<ButtonWithSkill>("ButtonSkill1", go.transform).gameObject;
            menu.buttonSkill2 = Add<ButtonWithSkill>("ButtonSkill2", go.transform).gameObject;
            menu.buttonPerkUpgrade = new GameObject("ButtonPerk");
            menu.waveProgressBarImage = Add<Image>("ProgressBar", go.transform);
            menu.waveProgressBarPoint = Add<Image>("ProgressPoint", go.transform);
            menu.waveProgressBarPoint.gameObject.AddComponent<Animation>();
            menu.mainPanel = new GameObject("MainPanel");
            menu.upgradePanel = new GameObject("UpgradePanel");
            menu.pausePanel = new GameObject("PausePanel");
            menu.debugParamsPanel = new GameObject("DebugPanel");
            menu.textCountEnemies = Add<Text>("CountEnemies", go.transform);
            menu.gameOverPanel = Add<GameOverUI>("GameOverPanel", go.transform);
            menu.winPanel1 = Add<WinUI>("WinPanel", go.transform);
            menu.winPanel1.killedEnemiesText = Add<Text>("Killed", menu.winPanel1.transform);
            menu.winPanel1.damageText = Add<Text>("Damage", menu.winPanel1.transform);
            menu.winPanel1.timeText = Add<Text>("Time", menu.winPanel1.transform);
            // buttonChest1 and buttonChest2 are non-public instance fields of WinUI, set by
            // reflection; if a name isn't found, GetField returns null and SetValue throws.
            foreach (string field in new[] { "buttonChest1", "buttonChest2" })
                typeof(WinUI).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(menu.winPanel1, new GameObject(field));
            go.SetActive(true);
            new GameObject("WavesProgressBar").AddComponent<WavesProgressBar>();
        });

        // What ClickBattle does, then the frames until a result panel opens.
        SuperWaveSpawner.ResetValues();
        LoadingScreenManager.LoadScenes("Level1", "InGameMenu", Color.black);
        // One frame is stepped before the lookup, so the MenuInGame built by the InGameMenu scene
        // can be found.
        Engine.Step();
        MenuInGame hud = UnityEngine.Object.FindObjectOfType<MenuInGame>();
        // -1 matches no wave index, so the first wave gets printed.
        int shownWave = -1;
        Engine.RunUntil(() =>
        {
            // Each wave is printed once, when the index changes and its enemies exist; index 1
            // prints "wave 2 of 2".
            if (SuperWaveSpawner.currentWaveIndex != shownWave && GameManager.instance.enemies.Count > 0)
            {
                shownWave = SuperWaveSpawner.currentWaveIndex;
                Console.WriteLine("t={0,5:F1}s  wave {1} of {2}: {3} enemies on the field", Time.time, shownWave + 1,
                    SuperWaveSpawner.instance.waves.Count, GameManager.instance.enemies.Count);
            }
            return hud.winPanel1.gameObject.activeSelf || hud.gameOverPanel.gameObject.activeSelf;
        }, 300f);

        Console.WriteLine("Enemies killed: {0}", SuperWaveSpawner.killedEnemies);
        Console.WriteLine("Damage given:   {0}", GameManager.instance.damageGiven);
        Console.WriteLine("Hero health:    {0} of {1}", GameManager.instance.hero.GetCurrentHealth(), GameManager.instance.hero.GetMaxHealth());
        // Anything other than an active win panel is reported as game over.
        Console.WriteLine("Result:         {0}", hud.winPanel1.gameObject.activeSelf ? "win" : "game over");
    }
}
