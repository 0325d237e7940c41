/*
 * Settings for one level, which LevelManager.SetCurrentLevel copies out each time the level
 * starts.
 */
using System.Collections.Generic;

using UnityEngine;



[System.Serializable]
public class LevelScriptableObject : ScriptableObject

{

    public bool toggleID;

    public bool isFinalLevel                 = true;

    public string levelTitle                 = "New Level";

    public float timeToNextLevel             = 60f;

    /// <summary>
    /// Chances are whole percentages. LevelManager multiplies them by 0.01 and sums the spawn
    /// chances cumulatively, so values totalling 100 give a top threshold of 1.
    /// </summary>
    public int    enemyCoinChance            = 50;

    public float  enemySpeed                 = 3f;

    public int    smallEnemyChance           = 100;

    public int    mediumEnemyChance;

    public int    largeEnemyChance;

    public float  minRestTime                = 3;

    public float  maxRestTime                = 5;

    public int    minSpawnCount              = 1;

    public int    maxSpawnCount              = 5;

    public float  minDistancePerSpawn        = 3f;

    public float  maxDistancePerSpawn        = 5f;

    public bool   enemyDoesntAttack;


    [SerializeField]
    public List<EnemyScriptableObject> enemiesToSpawn;

}
