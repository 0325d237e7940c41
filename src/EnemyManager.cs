/*
 * Keeps the live enemy list, which other code fills and empties through AddEnemy and RemoveEnemy,
 * and calls each enemy's ManageUpdate once per frame from this single Update. Speed falls back to
 * 5 whenever the stored value is zero or negative.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class EnemyManager : Manager<EnemyManager>
{
    [SerializeField] private Material[] burntMaterials;

    private List<EnemyBehaviour> enemies = new List<EnemyBehaviour>();
    private float defaultSpeed = 5f;
    private float speed;

    internal ReadOnlyCollection<EnemyBehaviour> Enemies => enemies.AsReadOnly();
    internal Material[] BurntMaterials => burntMaterials;
    internal float Speed { get { if (speed <= 0f) { return defaultSpeed; } else return speed; } set { speed = value; } }

    internal void AddEnemy(EnemyBehaviour enemyBehaviour)
    {
        enemies.Add(enemyBehaviour);
    }

    internal void RemoveEnemy(EnemyBehaviour enemyBehaviour)
    {
        enemies.Remove(enemyBehaviour);
    }

    private void Update()
    {
        for (int i = 0; i < enemies.Count; i++)
        {
            // Skips entries whose objects were destroyed, because Unity's bool check on a
            // destroyed component is false.
            if (enemies[i])
            {
                enemies[i].ManageUpdate();
            }
        }
    }
}
