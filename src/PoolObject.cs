/*
 * Base class for pooled objects: Disable deactivates the object and returns it to the pool, and
 * OnObjectReuse is a hook that subclasses override.
 */
using UnityEngine;

public class PoolObject: MonoBehaviour
{

    virtual internal void OnObjectReuse()
    {
        
    }

    protected void Disable()
    {
        gameObject.SetActive(false);
        Manager<PoolManager>.Instance.ReturnObject(gameObject);
    }
}
