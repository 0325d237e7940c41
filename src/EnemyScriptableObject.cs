/*
 * Enemy asset: prefab, attack cooldown, awarded score, and the type LevelManager uses to choose
 * its spawn group.
 */
using UnityEngine;



[System.Serializable]
public class EnemyScriptableObject : ScriptableObject

{

    public bool toggleID;

    public string enemyName = "Enemy Name";

    public float enemyAttackCooldown = 1.5f;

    public GameObject enemyPrefab;

    public int enemyScoreToGive;

    public EnemyType enemyType;

}
