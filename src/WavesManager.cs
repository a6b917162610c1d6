/*
 * Spawns enemy tanks in waves for the current level. Start reads the level and wave count, then
 * schedules StartWave. StartWave sets a power budget, fills a queue of enemies by weighted draws
 * and starts AddEnemy. AddEnemy places one queued tank per call, using the spawn points in turn.
 * When the queue empties, it advances waveNumber and schedules the next StartWave.
 * CheckEndWaveEnemies can bring that start forward, and EndAddedEnemiesToThisLevel turns true once
 * the last wave's queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class WavesManager : MonoBehaviour
{
	public static WavesManager instance;

	public float[] powerLevels;

	[HideInInspector] public int levelNumber = 1;
	[HideInInspector] public int waveNumber = 1;
	[HideInInspector] public int maxWaves = 1;

	public float delayNextWaveAfterLastEnemySpawn = 30.0f;
	public float delayNextWaveAfterLastEnemyDead = 5.0f;

	public float intervalBetweenTanks = 0.2f;
	public float constUpPowerWave = 1.5f;

	private float powerWave;

	public Animator currentWaveAnimator;
	public Text currentWaveText;

	private NewRespawnEnemies[] respawnes;
	private List<EnemyInfo> generateEnemies;
	private int indexRespawn;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		if (PlayerManager.instance)
		{
			levelNumber = PlayerManager.instance.GetCurrentLevel();
			waveNumber = 1;
			maxWaves = PlayerManager.instance.GetCountWavesInLevel(levelNumber);

			Debug.Log("levelNumber = "+levelNumber+"     waveNumber = "+waveNumber+"     maxWaves = "+maxWaves);
		}

		Invoke("StartWave", 0.2f);
	}

	public void GenerateWave(int lvl, int wave)
	{
		levelNumber = lvl;
		waveNumber = wave;

		// The budget grows geometrically with each wave. Level power 10 with constUpPowerWave 1.5
		// gives 10, 15 and 22.5 for waves 1 to 3.
		powerWave = GetLevelPower() * Mathf.Pow(constUpPowerWave, waveNumber - 1);

		EnemiesManager.instance.SetLevelTanks(levelNumber);
		EnemiesManager.instance.CalculateTankLimits(powerWave, levelNumber, waveNumber);
	}

	public float GetPowerWave()
	{
		return powerWave;
	}

	public float GetLevelPower()
	{
		// Levels outside 1 to powerLevels.Length get power 0, which yields an empty wave.
		if (levelNumber >= 1 && levelNumber <= powerLevels.Length)
		{
			return powerLevels[levelNumber - 1];
		}
		return 0;
	}

	public List<EnemyInfo> GetAvailableEnemies()
	{
		List<EnemyInfo> res = new List<EnemyInfo>();
		foreach (EnemyInfo info in EnemiesManager.instance.enemies)
		{
			// A tank from an earlier level qualifies at any wave, while one from this level
			// qualifies only from its access wave on. In both cases its tankLimit must be above
			// zero.
			if (info.accessOnLevel < levelNumber)
			{
				if (info.tankLimit > 0)
				{
					res.Add(info);
				}
			}
			else if (info.accessOnLevel == levelNumber && info.accessOnWaveInLevel <= waveNumber)
			{
				if (info.tankLimit > 0)
				{
					res.Add(info);
				}
			}
		}
		return res;
	}

	public List<EnemyInfo> GetWaveEnemies(List<EnemyInfo> enemies)
	{
		List<EnemyInfo> res = new List<EnemyInfo>();

		int sumWeights = 0;
		foreach (EnemyInfo enemy in enemies)
		{
			sumWeights += (int)enemy.weightForSample;
		}

		// Draws weighted random tanks until the budget or the list runs out; a tank too costly for
		// the remaining power is dropped from the list, and its weight from the total. A draw
		// returns null only when no tank left has a weight of one or more, which ends the wave.
		while (enemies.Count > 0 && powerWave > 0)
		{
			EnemyInfo enemy = GetRandomEnemy(enemies, sumWeights);
			if (enemy != null)
			{
				if (powerWave - enemy.powerTank >= 0)
				{
					powerWave -= enemy.powerTank;
					// Taking a tank lowers tankLimit on the shared EnemyInfo. The passed list also
					// shrinks as tanks are dropped, so the caller sees both changes.
					enemy.tankLimit--;
					res.Add(enemy);
					if (enemy.tankLimit <= 0)
					{
						enemies.Remove(enemy);
						sumWeights -= (int)enemy.weightForSample;
					}
				}
				else
				{
					enemies.Remove(enemy);
					sumWeights -= (int)enemy.weightForSample;
				}
			}
			else
			{
				break;
			}
		}

		return res;
	}

	private EnemyInfo GetRandomEnemy(List<EnemyInfo> enemies, int sumWeights)
	{
		// Random.Range with ints excludes the maximum, so randWeight runs from 0 to sum-1. With
		// weights 3 and 1, draws 0 to 2 pick the first tank and 3 picks the second. Weights are
		// cast to int, so a weight below 1 is never picked.
		int randWeight = Random.Range(0, sumWeights);
		sumWeights = 0;

		foreach (EnemyInfo enemy in enemies)
		{
			sumWeights += (int)enemy.weightForSample;
			if (randWeight < sumWeights)
			{
				return enemy;
			}
		}

		return null;
	}

	public void StartWave()
	{
		GenerateWave(levelNumber, waveNumber);

		indexRespawn = 0;
		respawnes = FindObjectsOfType<NewRespawnEnemies>();

		List<EnemyInfo> enemiesAvailable = GetAvailableEnemies();
		generateEnemies = GetWaveEnemies(enemiesAvailable);

		RefreshMenuView();

		AddEnemy();
	}

	private void AddEnemy()
	{
		if (respawnes != null && respawnes.Length > indexRespawn && generateEnemies.Count > 0)
		{
			NewRespawnEnemies curRes = respawnes[indexRespawn];
			EnemyInfo curEnemy = generateEnemies[0];
			generateEnemies.RemoveAt(0);

            
			if (curEnemy.prefab) {
				EnemyTank tank = Instantiate <EnemyTank>(curEnemy.prefab);
				tank.SetParams(curEnemy);

				// The agent is disabled while the tank is moved, so it does not hold the tank at
				// its old navmesh position. The prefab's height is kept.
				NavMeshAgent agent = tank.GetComponent<NavMeshAgent>();
				if (agent)
					agent.enabled = false;
				tank.transform.position = new Vector3(curRes.GetStartPosition().x, tank.transform.position.y, curRes.GetStartPosition().z);
				if (agent)
					agent.enabled = true;
				// Spawn points are used in turn and wrap to the first. A missing prefab only logs,
				// leaving the index unchanged.
				indexRespawn++;
				if (indexRespawn >= respawnes.Length)
				{
					indexRespawn = 0;
				}
			} else {
				Debug.Log("enemy name = "+curEnemy.name+"     prefab = "+curEnemy.prefab);
			}

			Invoke("AddEnemy", intervalBetweenTanks);
		}
		else
		{
			// waveNumber is advanced here, so the scheduled StartWave builds the next wave. After
			// the last wave it still rises past maxWaves, which stops CheckEndWaveEnemies from
			// scheduling and makes EndAddedEnemiesToThisLevel true.
			if (waveNumber < maxWaves)
			{
				waveNumber++;
				CancelInvoke("StartWave");
				Invoke("StartWave", delayNextWaveAfterLastEnemySpawn);

				Debug.Log("StartWave 1 variant = "+waveNumber);
			}
			else
			{
				waveNumber++;
			}
		}
	}

	public void CheckEndWaveEnemies(int count)
	{
		// When the queue is empty and the passed count is zero, the pending StartWave is replaced
		// by one that runs after the shorter delay.
		if (generateEnemies.Count <= 0 && count <= 0 && waveNumber <= maxWaves)
		{
			CancelInvoke("StartWave");
			Invoke("StartWave", delayNextWaveAfterLastEnemyDead);

			Debug.Log("StartWave 2 variant = "+waveNumber);
		}
	}

	private void RefreshMenuView()
	{
		if (currentWaveAnimator)
		{
			currentWaveAnimator.SetTrigger("Show");
		}
		if (currentWaveText)
		{
			currentWaveText.text = "WAVE " + waveNumber;
		}
	}

	public bool EndAddedEnemiesToThisLevel()
	{
		return waveNumber > maxWaves && generateEnemies.Count <= 0; 
	}
}
