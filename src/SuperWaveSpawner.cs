using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the level's waves from startWaveIndex: each spawns one random preset of its container and
/// lasts waveDuration; after the last wave, once no enemy is left, the win panel opens.
/// </summary>
public class SuperWaveSpawner : MonoBehaviour
{
    public static SuperWaveSpawner instance;

    // Static so that they outlive the level's reload after a repair.
    public static int startWaveIndex;
    public static int currentWaveIndex;
    public static int numberTryRepair;
    public static int killedEnemies;
    public static bool isGenerateFirstChest;
    public static bool isGenerateSecondChest;

    public List<WavesRandomizerContainer> waves = new List<WavesRandomizerContainer>();

    [HideInInspector] public float timeSpent;

    private MenuInGame menuInGame;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        StartCoroutine(RunWaves());
    }

    void Update()
    {
        timeSpent += Time.deltaTime;
        if (menuInGame)
            menuInGame.SetTextCountEnemies(GameManager.instance.enemies.Count);
    }

    private IEnumerator RunWaves()
    {
        // The in-game menu scene loads beside the level; its Start comes first.
        do
        {
            yield return null;
        } while (!(menuInGame = FindObjectOfType<MenuInGame>()));

        for (int i = startWaveIndex; i < waves.Count; i++)
        {
            // The waves go on behind the game-over panel, which opens later, but the wave in which
            // the hero died stays current: a repair resumes it.
            if (GameManager.isHeroAlive)
                currentWaveIndex = i;
            WavesRandomizerContainer wave = waves[i];
            WavesProgressBar.MoveWaveProgressBarTo(i);
            WavesProgressBar.ContinueWaveProgressBar();

            SpawnPreset(wave.randomWavesContainer[Random.Range(0, wave.randomWavesContainer.Count)]);

            yield return new WaitForSeconds(wave.waveDuration);

            // The first chest drops once half of the waves are over.
            if ((i + 1) * 2 >= waves.Count)
                isGenerateFirstChest = true;
        }
        WavesProgressBar.StopWaveProgressBar();

        while (GameManager.instance.enemies.Count > 0)
            yield return null;

        // The last wave is cleared: the second chest drops and the level is won.
        isGenerateSecondChest = true;
        menuInGame.ShowWin();
    }

    private void SpawnPreset(WavePreset preset)
    {
        for (int i = 0; i < preset.enemies.Length; i++)
        {
            Transform point = preset.spawnPoints[i % preset.spawnPoints.Length];
            Instantiate(preset.enemies[i], point.position, point.rotation);
        }
    }

    public static int GetCountChestDroped()
    {
        return (isGenerateFirstChest ? 1 : 0) + (isGenerateSecondChest ? 1 : 0);
    }

    public static void ResetValues()
    {
        startWaveIndex = 0;
        currentWaveIndex = 0;
        numberTryRepair = 0;
        killedEnemies = 0;
        isGenerateFirstChest = false;
        isGenerateSecondChest = false;
    }
}
