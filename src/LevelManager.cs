/*
 * Drives level progression inside the current world. Initialize selects the world and loads level
 * 1. SetCurrentLevel copies the level asset's settings into this manager, the enemy manager and
 * both spawners, and adds the level's enemies to the spawn groups. Update counts down each level's
 * timer. When the timer runs out, the next level starts only once the field is empty, and the
 * world's last level never advances. None of this counts while the tutorial is unfinished.
 */
using UnityEngine;

public class LevelManager : Manager<LevelManager> {

	LevelScriptableObject currentLevel;

	float levelTransitionSeconds;

	// ---------- GETTER VARIABLES

	internal int CurrentLevelID { get; private set; }
	internal string CurrentLevelName { get; private set; }
	internal float TimeToNextLevel { get; private set; }
	internal float EnemyCoinChance { get; private set; }
	
	internal float SmallEnemySpawnChance { get; private set; }
	internal float MediumEnemySpawnChance { get; private set; }
	internal float LargeEnemySpawnChance { get; private set; }

	internal bool IsWaitingForNextLevel { get; private set; }
	internal bool EnemyDoesntAttack { get; private set; }

	internal void Initialize() {
		Singleton<WorldManager>.Instance.SetCurrentWorld(Singleton<WorldManager>.Instance.WorldSelectionConfig.GetIndexOfSelectedWorld(Singleton<WorldManager>.Instance.ActiveWorldConfig));
		CurrentLevelID = 1;
		SetCurrentLevel(CurrentLevelID);
	}

	void SetCurrentLevel(int levelID) {
		// Level IDs are 1-based, and IDs past the level count clamp to the last level. With 5
		// levels, ID 3 gives index 2 and ID 7 gives index 4.
		int level = (levelID > Singleton<WorldManager>.Instance.CurrentWorld.levels.Count) ?
			Singleton<WorldManager>.Instance.CurrentWorld.levels.Count - 1 : levelID - 1;

		currentLevel = Singleton<WorldManager>.Instance.CurrentWorld.levels[level];
		CurrentLevelName = currentLevel.levelTitle;
		TimeToNextLevel = currentLevel.timeToNextLevel;
		Manager<EnemyManager>.Instance.Speed = currentLevel.enemySpeed;
		// Stored percentages become fractions scaled by the game multiplier: 50 × 0.01 × 1.5 gives
		// 0.75.
		EnemyCoinChance = currentLevel.enemyCoinChance * 0.01f * Manager<GameManager>.Instance.CoinChanceMultiplier;
		SmallEnemySpawnChance = currentLevel.smallEnemyChance * 0.01f;
		// The spawn chances are cumulative thresholds. Small 60, medium 30 and large 10 give 0.6,
		// 0.9 and 1.0.
		MediumEnemySpawnChance = (currentLevel.mediumEnemyChance + currentLevel.smallEnemyChance) * 0.01f;
		LargeEnemySpawnChance = (currentLevel.largeEnemyChance + currentLevel.mediumEnemyChance + currentLevel.smallEnemyChance) * 0.01f;
		EnemyDoesntAttack = currentLevel.enemyDoesntAttack;

		SetSpawnerProperties(Manager<EnemySpawnManager>.Instance.leftSpawner);
		SetSpawnerProperties(Manager<EnemySpawnManager>.Instance.rightSpawner);

		// This loop only adds to enemyGroups and never removes, so each new level's enemies join
		// those from earlier levels.
		for (int i = 0; i < currentLevel.enemiesToSpawn.Count; i++) {
			EnemyScriptableObject enemy = currentLevel.enemiesToSpawn[i];
			Manager<EnemySpawnManager>.Instance.enemyGroups[enemy.enemyType].Add(enemy);
		}
	}

	void SetSpawnerProperties(EnemySpawnManager.SpawnerProperties spawnerProperty) {
		spawnerProperty.minRestTime = currentLevel.minRestTime;
		spawnerProperty.maxRestTime = currentLevel.maxRestTime;
		spawnerProperty.minSpawnCount = currentLevel.minSpawnCount;
		spawnerProperty.maxSpawnCount = currentLevel.maxSpawnCount;
		spawnerProperty.minimumDistancePerSpawn = currentLevel.minDistancePerSpawn;
		spawnerProperty.maximumDistancePerSpawn = currentLevel.maxDistancePerSpawn;
	}

	// Count for the Time to Next Level
	/// <summary>
	/// Updates count of the Time and update current Level.
	/// </summary>
	void Update() {
		if (!TutorialManager.IsTutorialDone) return;

		// The timer only runs while the current level is not the last in the list; the level's
		// position decides this, not a flag on the asset.
		if (Singleton<WorldManager>.Instance.CurrentWorld.levels.IndexOf(currentLevel) + 1 < Singleton<WorldManager>.Instance.CurrentWorld.levels.Count) {
			// If it wasn't the final level, increase current level.
			if (TimeToNextLevel > 0) {
				TimeToNextLevel -= Time.deltaTime;
			} else {
				// While enemies remain, this branch runs every frame with the timer held at 0 and
				// IsWaitingForNextLevel kept true.
				TimeToNextLevel = 0;
				IsWaitingForNextLevel = true;
				// if here's still enemies left on the field, wait for them to be wiped out.
				if (Manager<EnemyManager>.Instance.Enemies.Count > 0) {
					return;
				}
				IsWaitingForNextLevel = false;
				CurrentLevelID++;
				SetCurrentLevel(CurrentLevelID);
			}
		}
	}
}
