using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

// The stand-in engine is one static world, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Gives each test a new, empty world, ads included, and builds objects as the scenes hold them.
public abstract class WorldTest : IDisposable
{
    protected HeroTank hero;

    protected static PlayerManager player
    {
        get { return PlayerManager.instance; }
    }

    protected WorldTest()
    {
        Dispose();
    }

    public void Dispose()
    {
        Engine.Reset();
        Heyzap.HZIncentivizedAd.ResetForTest();
        Heyzap.HZInterstitialAd.showCount = 0;
    }

    // Inspector fields that are private in the game's classes.
    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    protected static T[] All<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>();
    }

    protected static Transform Child(string name, Transform parent, Vector3 at = default)
    {
        Transform child = new GameObject(name).transform;
        child.SetParent(parent);
        child.localPosition = at;
        return child;
    }

    // A scene object, built inactive so its Inspector fields are set before Awake: each unset
    // GameObject, Transform, Text, Image, Button and AudioSource field gets a child, then fill runs.
    protected static T Make<T>(string name, Action<T> fill = null, Transform parent = null) where T : Component
    {
        GameObject go = Child(name, parent).gameObject;
        go.SetActive(false);
        T c = Wire(go.AddComponent<T>());
        fill?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    protected static GameObject Prefab(string name, string layer = "Default")
    {
        GameObject go = Engine.CreatePrefab(name);
        go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    protected static T Prefab<T>(string name) where T : Component
    {
        return Wire(Prefab(name).AddComponent<T>());
    }

    static T Wire<T>(T c) where T : Component
    {
        Type[] wired = { typeof(GameObject), typeof(Transform), typeof(Text), typeof(Image), typeof(Button), typeof(AudioSource) };
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            if (f.GetValue(c) != null || Array.IndexOf(wired, f.FieldType) < 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                continue;
            Transform child = Child(f.Name, c.transform);
            f.SetValue(c, f.FieldType == typeof(GameObject) ? child.gameObject : f.FieldType == typeof(Transform) ? child : (object)child.gameObject.AddComponent(f.FieldType));
        }
        return c;
    }

    // A clickable button's own Image and Button.
    protected static void Clickable(Component c)
    {
        c.gameObject.AddComponent<Image>();
        c.gameObject.AddComponent<Button>();
    }

    protected static ChestLoot Loot(TypeChest type, Transform parent = null)
    {
        return Make<ChestLoot>("ChestLoot", c =>
        {
            c.typeChest = type;
            c.scrollRect = new GameObject("Scroll").AddComponent<ScrollRect>();
            c.scrollRect.content = new GameObject("Content").AddComponent<RectTransform>();
            c.prefabLootChestCell = Prefab<LootFromChestCell>("LootCell").gameObject.AddComponent<RectTransform>();
        }, parent);
    }

    protected static SphereCollider Trigger(GameObject go, float radius)
    {
        SphereCollider col = go.AddComponent<SphereCollider>();
        col.radius = radius;
        col.isTrigger = true;
        return col;
    }

    // A tank prefab: tag, layer, a 2x2x2 box, a turret with the gun 1.5 ahead and, if it has an
    // attack radius, its shot effect and sound.
    protected static T Tank<T>(string tag, string layer, float attackRadius = 0f) where T : BaseTank
    {
        GameObject go = Prefab(tag, layer);
        go.tag = tag;
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        T tank = go.AddComponent<T>();
        tank.turret = Child("Turret", go.transform);
        tank.spawnerBulletTransform = Child("Gun", tank.turret, Vector3.forward * 1.5f);
        tank.attackRadius = attackRadius;
        if (attackRadius > 0f)
        {
            tank.shootFX = go.AddComponent<ParticleSystem>();
            tank.soundSource = go.AddComponent<AudioSource>();
        }
        return tank;
    }

    protected static HeroTank HeroPrefab(int health, float attackRadius = 0f)
    {
        HeroTank prefab = Tank<HeroTank>("Hero", "Hero", attackRadius);
        prefab.rigidBody = prefab.gameObject.AddComponent<Rigidbody>();
        prefab.rigidBody.useGravity = false;
        prefab.heroParams = new HeroParams { health = health };
        return prefab;
    }

    protected static T Enemy<T>(float attackRadius = 0f) where T : EnemyTank
    {
        T enemy = Tank<T>("Enemy", "Enemies", attackRadius);
        enemy.agent = enemy.gameObject.AddComponent<NavMeshAgent>();
        return enemy;
    }

    protected static T Spawn<T>(T prefab, Vector3 at, float yaw = 0f) where T : UnityEngine.Object
    {
        return UnityEngine.Object.Instantiate(prefab, at, Quaternion.Euler(0, yaw, 0));
    }

    // A shot prefab: a small trigger sphere and a Rigidbody without gravity.
    protected static T Shot<T>(string layer, float speed = 10f) where T : BaseBullet
    {
        GameObject go = Prefab(typeof(T).Name, layer);
        Trigger(go, 0.1f);
        T shot = go.AddComponent<T>();
        shot.m_rb = go.GetComponent<Rigidbody>();
        shot.m_rb.useGravity = false;
        shot.startSpeed = speed;
        return shot;
    }

    // A charge of 10 that hurts by 30 and stuns for 2, stopped by obstacles on Default.
    protected static void Charge(PowerChargeSkill skill, string layer)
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

    // Player data as the main menu leaves it: SoundManager with one level track, the hero's prefab
    // as the one tank, "t1", selected.
    protected static void Player(HeroTank prefab, params LevelInfo[] levels)
    {
        Make<SoundManager>("SoundManager", s => s.inGameMusic = new[] { new AudioClip() });
        Make<HeroTanksManager>("HeroTanksManager", h => h.tanks = new[] { new TankInfo { id = "t1", prefab = prefab.gameObject } });
        Make<PlayerManager>("PlayerManager", p => p.levels = levels).garage.selectedPlayTankId = "t1";
    }

    // The level scene's GameManager, which makes the hero, and the project's layer collision matrix:
    // enemy shots touch neither each other nor enemies, the hero's neither each other nor the hero.
    protected void Level()
    {
        int enemyShots = LayerMask.NameToLayer("EnemyBullets"), heroShots = LayerMask.NameToLayer("BulletHero");
        Physics.IgnoreLayerCollision(enemyShots, enemyShots);
        Physics.IgnoreLayerCollision(enemyShots, LayerMask.NameToLayer("Enemies"));
        Physics.IgnoreLayerCollision(heroShots, heroShots);
        Physics.IgnoreLayerCollision(heroShots, LayerMask.NameToLayer("Hero"));
        hero = Make<GameManager>("GameManager", m =>
        {
            m.empElectrizedFX = Prefab<ParticleSystem>("Electrized");
            m.invisibilityMat = new Material((Shader)null);
        }).hero;
    }

    // Player data and the level, one frame on.
    protected void Level(HeroTank prefab)
    {
        Player(prefab);
        Level();
        Engine.Step();
    }
}
