/*
 * Paces enemy spawning on the player's left and right sides. Each side runs its own cycle: wait
 * out a rest time, spawn a batch of random size, then draw a new rest time and batch size. Awake
 * creates the three empty size groups, and Initialize pools only the prefabs those lists hold at
 * that moment. Update counts rest times down only after the intro and tutorial are done and while
 * no level change is pending. SpawnEnemy picks a size class by comparing one random roll against
 * LevelManager's chances.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class EnemySpawnManager : Manager<EnemySpawnManager>
{
    [System.Serializable]
    public class SpawnerProperties
    {
        /// <summary>
        /// The min and max pairs are ranges that LevelManager copies from each level's data; restTime,
        /// willSpawnEnemyCount and enemyCount hold the running state of the current cycle.
        /// </summary>
        [SerializeField] internal float minRestTime, maxRestTime;
        [SerializeField] internal int minSpawnCount, maxSpawnCount;
        [SerializeField] internal float minimumDistancePerSpawn, maximumDistancePerSpawn;

        [SerializeField] internal float restTime;
        [SerializeField] internal int willSpawnEnemyCount;
        [SerializeField] internal int enemyCount;
    }

    internal SpawnerProperties leftSpawner = new SpawnerProperties();
    internal SpawnerProperties rightSpawner = new SpawnerProperties();

    internal Dictionary<EnemyType, List<EnemyScriptableObject>> enemyGroups = new Dictionary<EnemyType, List<EnemyScriptableObject>>();

    private void Awake()
    {
        enemyGroups.Add(EnemyType.Small, new List<EnemyScriptableObject>());
        enemyGroups.Add(EnemyType.Medium, new List<EnemyScriptableObject>());
        enemyGroups.Add(EnemyType.Large, new List<EnemyScriptableObject>());
    }

    internal void Initialize()
    {
        // Integer Random.Range leaves out its maximum, hence the +1: with min 2 and max 4 the
        // batch size is 2, 3 or 4.
        leftSpawner.willSpawnEnemyCount = Random.Range(leftSpawner.minSpawnCount, leftSpawner.maxSpawnCount + 1);
        rightSpawner.willSpawnEnemyCount = Random.Range(rightSpawner.minSpawnCount, rightSpawner.maxSpawnCount + 1);

        // The first rest lasts 0 to 2 seconds, whatever rest range is configured.
        leftSpawner.restTime = Random.Range(0, 2f);
        rightSpawner.restTime = Random.Range(0, 2f);

        PoolEnemies();
    }

    private void PoolEnemies()
    {
        CreateEnemyPool(EnemyType.Small);
        CreateEnemyPool(EnemyType.Medium);
        CreateEnemyPool(EnemyType.Large);
    }

    private void CreateEnemyPool(EnemyType enemyType)
    {
        if (enemyGroups.ContainsKey(enemyType))
        {
            for (int i = 0; i < enemyGroups[enemyType].Count; i++)
            {
                // Each prefab gets a pool of 10 objects.
                Manager<PoolManager>.Instance.CreatePool(enemyGroups[enemyType][i].enemyPrefab, 10);
            }
        }
    }

    internal void LeftSpawn(float speed, float positionOffset = 12f)
    {
        // The spawn point lies on the x axis only, positionOffset to the left of the player, with
        // y and z at zero. With the player at x 30 and the default 12, it is (18, 0, 0). The
        // prefab's own position is added later in SpawnEnemy.
        Vector3 fixSpawnPos = Vector3.right * (Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform.position.x - positionOffset);

        ReadOnlyCollection<EnemyBehaviour> enemies = Manager<EnemyManager>.Instance.Enemies;
        for (int i = 0; i < enemies.Count; i++)
        {
            Transform enemyTransform = enemies[i].EnemyTransform;
            Vector3 enemyTransformPosition = enemyTransform.position;

            // A new spacing is drawn for every enemy checked, so the required gap changes from one
            // enemy to the next.
            float minimumDistance = Random.Range(leftSpawner.minimumDistancePerSpawn, leftSpawner.maximumDistancePerSpawn);

            if (TutorialManager.IsTutorialDone)
            {
                // Gives up for this frame if any enemy is too close to the spawn point or already
                // past it on the left. restTime stays at or below zero, so Update tries again next
                // frame.
                if (Vector3.Distance(enemyTransformPosition, fixSpawnPos) < minimumDistance || enemyTransformPosition.x < fixSpawnPos.x)
                {
                    return;
                }
            }
        }

        // When the batch is complete, this call spawns nothing. It starts a new rest and draws the
        // next batch size, so a batch of 3 takes four ready calls.
        if (leftSpawner.enemyCount >= leftSpawner.willSpawnEnemyCount)
        {
            leftSpawner.restTime = Random.Range(leftSpawner.minRestTime, leftSpawner.maxRestTime);
            leftSpawner.willSpawnEnemyCount = Random.Range(leftSpawner.minSpawnCount, leftSpawner.maxSpawnCount + 1);
            leftSpawner.enemyCount = 0;
        }
        else
        {
            SpawnEnemy(fixSpawnPos, EnemyDirection.GoingRight, speed);
            leftSpawner.enemyCount++;
        }
    }

    internal void RightSpawn(float speed, float positionOffset = 12f)
    {
        // Mirror of LeftSpawn: the point lies right of the player, enemies move left, and an enemy
        // beyond the point on the right blocks the spawn.
        Vector3 fixSpawnPos = Vector3.right * (Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform.position.x + positionOffset);

        ReadOnlyCollection<EnemyBehaviour> enemies = Manager<EnemyManager>.Instance.Enemies;
        for (int i = 0; i < enemies.Count; i++)
        {
            Transform enemyTransform = enemies[i].EnemyTransform;
            Vector3 enemyTransformPosition = enemyTransform.position;

            float minimumDistance = Random.Range(rightSpawner.minimumDistancePerSpawn, rightSpawner.maximumDistancePerSpawn);

            if (TutorialManager.IsTutorialDone)
            {
                if (Vector3.Distance(enemyTransformPosition, fixSpawnPos) < minimumDistance || enemyTransformPosition.x > fixSpawnPos.x)
                {
                    return;
                }
            }
        }

        if (rightSpawner.enemyCount >= rightSpawner.willSpawnEnemyCount)
        {
            rightSpawner.restTime = Random.Range(rightSpawner.minRestTime, rightSpawner.maxRestTime);
            rightSpawner.willSpawnEnemyCount = Random.Range(rightSpawner.minSpawnCount, rightSpawner.maxSpawnCount + 1);
            rightSpawner.enemyCount = 0;
        }
        else
        {
            SpawnEnemy(fixSpawnPos, EnemyDirection.GoingLeft, speed);
            rightSpawner.enemyCount++;
        }
    }

    private void SpawnEnemy(Vector3 spawnPosition, EnemyDirection enemyDirection, float speed)
    {
        EnemyScriptableObject spawnedEnemyType = null;
        // One roll in [0,1] is tested against three thresholds in turn. With small 0.5, medium 0.8
        // and large 1.0, a roll of 0.65 gives Medium. A roll above the large chance leaves the
        // type null, so nothing spawns, yet the caller still counts it toward the batch.
        float spawnEnemyChance = Random.value;
        if (Manager<LevelManager>.Instance.SmallEnemySpawnChance >= spawnEnemyChance)
        {
            spawnedEnemyType = enemyGroups[EnemyType.Small][Random.Range(0, enemyGroups[EnemyType.Small].Count)];
        }
        else if (Manager<LevelManager>.Instance.SmallEnemySpawnChance < spawnEnemyChance && Manager<LevelManager>.Instance.MediumEnemySpawnChance >= spawnEnemyChance)
        {
            spawnedEnemyType = enemyGroups[EnemyType.Medium][Random.Range(0, enemyGroups[EnemyType.Medium].Count)];
        }
        else if (Manager<LevelManager>.Instance.MediumEnemySpawnChance < spawnEnemyChance && Manager<LevelManager>.Instance.LargeEnemySpawnChance >= spawnEnemyChance)
        {
            spawnedEnemyType = enemyGroups[EnemyType.Large][Random.Range(0, enemyGroups[EnemyType.Large].Count)];
        }

        if (spawnedEnemyType)
        {
            GameObject enemyPrefab = spawnedEnemyType.enemyPrefab;
            // Adding the prefab's own position to the spawn point keeps the prefab's authored
            // offset, such as its height.
            GameObject enemyObject = Manager<PoolManager>.Instance.ReuseEnemyObject(enemyPrefab, spawnPosition + enemyPrefab.transform.position, Quaternion.identity);
            EnemyBehaviour enemyBehaviour = enemyObject.GetComponent<EnemyBehaviour>();

            enemyBehaviour.Initialize(spawnedEnemyType.enemyName, spawnedEnemyType.enemyType, spawnedEnemyType.enemyScoreToGive, spawnedEnemyType.enemyAttackCooldown);
            enemyBehaviour.EnemyDirection = enemyDirection;
            enemyBehaviour.Speed = speed;
        }
    }

    private void Update()
    {
        // Nothing spawns and no timers run until the player intro and the tutorial are both done.
        if (!Singleton<PlayerBehaviour>.Instance.IsIntroDone || !TutorialManager.IsTutorialDone)
        {
            return;
        }

        // While the level manager waits for the next level, both rest timers freeze instead of
        // counting down.
        if (!Manager<LevelManager>.Instance.IsWaitingForNextLevel)
        {
            // Once rest reaches zero, the side calls its spawn every frame until the batch ends.
            // The spacing check is what spreads the enemies apart.
            if (leftSpawner.restTime <= 0)
            {
                LeftSpawn(Manager<EnemyManager>.Instance.Speed);
            }
            else
            {
                leftSpawner.restTime -= Time.deltaTime;
            }

            if (rightSpawner.restTime <= 0)
            {
                RightSpawn(Manager<EnemyManager>.Instance.Speed);
            }
            else
            {
                rightSpawner.restTime -= Time.deltaTime;
            }
        }
    }
}
