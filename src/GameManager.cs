using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level-scene singleton: layer masks, the hero made from the selected tank, the enemies alive,
/// the damage given and the pause.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public static bool isHeroAlive;

    public static int heroLayer;
    public static int enemyLayer;
    public static int enemyBullets;
    public static LayerMask maskAutoAimRaycast;
    public static LayerMask maskEnemyAimRaycast;

    public Transform empMainFX;
    public ParticleSystem empElectrizedFX;
    public Material invisibilityMat;

    [HideInInspector] public HeroTank hero;
    [HideInInspector] public BaseTank enemyTarget;
    [HideInInspector] public List<EnemyTank> enemies = new List<EnemyTank>();
    [HideInInspector] public int damageGiven;
    [HideInInspector] public bool isPauseGame;

    void Awake()
    {
        instance = this;

        heroLayer = LayerMask.GetMask("Hero");
        enemyLayer = LayerMask.GetMask("Enemies");
        enemyBullets = LayerMask.GetMask("EnemyBullets");
        // Obstacles are on "Default": the enemies' aim stops at walls and sees the hero.
        maskAutoAimRaycast = LayerMask.GetMask("Default");
        maskEnemyAimRaycast = LayerMask.GetMask("Default", "Hero");

        // The hero is the selected play tank's prefab, placed where this object stands.
        TankInfo tankInfo = HeroTanksManager.instance.GetTankInfo(PlayerManager.instance.garage.selectedPlayTankId);
        hero = Instantiate(tankInfo.prefab, transform.position, transform.rotation).GetComponent<HeroTank>();
        enemyTarget = hero;
        isHeroAlive = true;
    }

    void Start()
    {
        // Play random in-game music on start, as the main menu does with its own tracks
        SoundManager.instance.ChangeMusic(SoundManager.instance.inGameMusic[Random.Range(0, SoundManager.instance.inGameMusic.Length)]);
    }

    /// <summary>
    /// The nearest enemy within radius of position, or null.
    /// </summary>
    public EnemyTank GetClosestEnemy(Vector3 position, float radius)
    {
        EnemyTank closest = null;
        float closestSqr = radius * radius;
        foreach (EnemyTank enemy in enemies)
        {
            float sqr = (enemy.transform.position - position).sqrMagnitude;
            if (sqr <= closestSqr)
            {
                closestSqr = sqr;
                closest = enemy;
            }
        }
        return closest;
    }

    public void PauseGame()
    {
        isPauseGame = true;
        Time.timeScale = 0f;
        foreach (BaseGameElement element in FindObjectsOfType<BaseGameElement>())
        {
            element.OnPause();
        }
    }

    public void ResumeGame()
    {
        // Only a paused game has velocities to give back; the win screen resumes an unpaused one.
        if (!isPauseGame)
            return;
        isPauseGame = false;
        Time.timeScale = 1f;
        foreach (BaseGameElement element in FindObjectsOfType<BaseGameElement>())
        {
            element.OnResume();
        }
    }
}
