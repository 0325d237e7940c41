/*
 * Keeps pools of reusable copies of prefabs (enemies, effects, orbs), so a round does not keep
 * creating and destroying objects. There is one pool per prefab, made by CreatePool or on the
 * first reuse of that prefab. A reuse hands out an inactive copy, placed and active, and makes a
 * new copy when every copy is in use. ReturnObject deactivates a copy and puts it back for the
 * next reuse. Each copy carries a PoolSpawned component holding the key of its pool, and waits
 * under a holder object below this one, so the copies go away with this manager's scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : Manager<PoolManager>
{
    private class Pool
    {
        internal GameObject prefab;
        internal Transform holder;
        internal int size;
        internal Queue<GameObject> available = new Queue<GameObject>();
    }

    private Dictionary<GameObject, int> poolKeys = new Dictionary<GameObject, int>();
    private Dictionary<int, Pool> pools = new Dictionary<int, Pool>();

    /// <summary>
    /// Makes sure the prefab's pool holds at least poolSize copies, in use or waiting. Calling it
    /// again with the same size adds nothing.
    /// </summary>
    public void CreatePool(GameObject prefab, int poolSize)
    {
        if (prefab == null)
        {
            Debug.LogError("PoolManager.CreatePool: no prefab");
            return;
        }

        Pool pool = GetPool(prefab);
        while (pool.size < poolSize)
        {
            GameObject copy = CreateCopy(pool);
            copy.SetActive(false);
            pool.available.Enqueue(copy);
        }
    }

    /// <summary>
    /// A copy of the prefab, placed at the position and rotation and active. A copy that is a
    /// PoolObject is told that it is reused once it is active.
    /// </summary>
    public GameObject ReuseObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return Reuse(prefab, position, rotation, false);
    }

    /// <summary>
    /// A copy of an enemy prefab, placed at the position and rotation and active. Unlike
    /// ReuseObject, the enemy is reset (OnObjectReuse) and placed while it is still inactive:
    /// an enemy joins EnemyManager's list when it becomes active, and the spawners read the
    /// positions in that list, so it must join already standing at its spawn point.
    /// </summary>
    public GameObject ReuseEnemyObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return Reuse(prefab, position, rotation, true);
    }

    private GameObject Reuse(GameObject prefab, Vector3 position, Quaternion rotation, bool enemy)
    {
        if (prefab == null)
        {
            Debug.LogError(enemy ? "PoolManager.ReuseEnemyObject: no prefab" : "PoolManager.ReuseObject: no prefab");
            return null;
        }

        GameObject copy = TakeCopy(GetPool(prefab));
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        if (!enemy)
        {
            copy.SetActive(true);
        }

        PoolObject poolObject = copy.GetComponent<PoolObject>();
        if (poolObject != null)
        {
            poolObject.OnObjectReuse();
        }

        if (enemy)
        {
            copy.SetActive(true);
        }
        return copy;
    }

    /// <summary>
    /// Deactivates the object and, when it is a copy from a pool, puts it back there. Null is
    /// ignored, and returning a copy that is already back changes nothing.
    /// </summary>
    public void ReturnObject(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        go.SetActive(false);

        PoolSpawned spawned = go.GetComponent<PoolSpawned>();
        Pool pool;
        if (spawned == null || !pools.TryGetValue(spawned.poolKey, out pool))
        {
            // Not made by this manager: there is no pool to keep it for.
            return;
        }

        // A copy may have been moved elsewhere while in use (ScreenSpaceManager moves effects
        // under its camera), so it goes back under its holder.
        go.transform.SetParent(pool.holder);

        if (!pool.available.Contains(go))
        {
            pool.available.Enqueue(go);
        }
    }

    private Pool GetPool(GameObject prefab)
    {
        int poolKey;
        if (!poolKeys.TryGetValue(prefab, out poolKey))
        {
            poolKey = poolKeys.Count;
            poolKeys.Add(prefab, poolKey);

            GameObject holder = new GameObject(prefab.name + " Pool");
            holder.transform.SetParent(transform);

            Pool pool = new Pool();
            pool.prefab = prefab;
            pool.holder = holder.transform;
            pools.Add(poolKey, pool);
        }
        return pools[poolKey];
    }

    // A waiting copy, or a new one when none is waiting. Copies destroyed while waiting (with
    // another object they were moved under) are dropped from the pool.
    private GameObject TakeCopy(Pool pool)
    {
        while (pool.available.Count > 0)
        {
            GameObject copy = pool.available.Dequeue();
            if (copy != null)
            {
                return copy;
            }
            pool.size--;
        }
        return CreateCopy(pool);
    }

    private GameObject CreateCopy(Pool pool)
    {
        GameObject copy = Instantiate(pool.prefab, pool.holder);
        copy.name = pool.prefab.name;

        PoolSpawned spawned = copy.GetComponent<PoolSpawned>();
        if (spawned == null)
        {
            spawned = copy.AddComponent<PoolSpawned>();
        }
        spawned.poolKey = poolKeys[pool.prefab];

        pool.size++;
        return copy;
    }
}
