/*
 * Spawns pooled particle effects chosen by group and code. Spawn looks up the config entry, which
 * is loaded from Resources when no inspector reference is set, and turns it into delay and prefab
 * pairs. It then starts one Create coroutine per pair. Each coroutine waits its delay, takes an
 * instance from PoolManager at the source's current position, restarts it through PlayParticles,
 * and returns it to the pool once the computed duration has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CombatParticleSpawnManager : Singleton<CombatParticleSpawnManager>
{
    [SerializeField]
    private CombatParticlesConfig combatParticlesConfig;
    [SerializeField]
    private DragonParticlesConfig dragonParticlesConfig;

    public CombatParticlesConfig CombatParticlesConfig
    {
        get
        {
            if (combatParticlesConfig == null)
            {
                // The load runs only while the serialized field is empty; if the load yields null,
                // it is tried again on the next access.
                combatParticlesConfig = Resources.Load<CombatParticlesConfig>("Data/Configurations/CombatParticlesConfig");
            }
            return combatParticlesConfig;
        }
    }

    public DragonParticlesConfig DragonParticlesConfig
    {
        get
        {
            if (dragonParticlesConfig == null)
            {
                dragonParticlesConfig = Resources.Load<DragonParticlesConfig>("Data/Configurations/DragonParticlesConfig");
            }
            return dragonParticlesConfig;
        }
    }

    public void Spawn(ParticleGroup group, string code, Transform sourceTransform, Quaternion spawnDirection)
    {
        List<ParticleData> particleDataList = new List<ParticleData>();

        switch (group)
        {
            case ParticleGroup.Combat:
                // The combat group gives at most one prefab, picked at random; an unknown code or
                // a null prefab spawns nothing.
                CombatParticleConfig combatParticleConfig = CombatParticlesConfig.GetCombatParticlesConfigByCode(code);
                if (combatParticleConfig != null)
                {
                    GameObject prefab = combatParticleConfig.GetRandomPrefab();
                    if (prefab != null)
                    {
                        particleDataList.Add(new ParticleData(0, prefab));
                    }
                }
                break;
            case ParticleGroup.Dragon:
                DragonParticleConfig dragonParticleConfig = DragonParticlesConfig.GetDragonParticlesConfigByCode(code);
                if (dragonParticleConfig != null)
                {
                    // The implicit bool check on a Unity object also rejects a destroyed prefab;
                    // the dragon and ground effects are added independently, each with its own
                    // delay.
                    if (dragonParticleConfig.dragon != null && dragonParticleConfig.dragon)
                    {
                        particleDataList.Add(new ParticleData(dragonParticleConfig.delayDragon, dragonParticleConfig.dragon));
                    }
                    if (dragonParticleConfig.ground != null && dragonParticleConfig.ground)
                    {
                        particleDataList.Add(new ParticleData(dragonParticleConfig.delayGround, dragonParticleConfig.ground));
                    }
                }
                break;
        }

        // Any group other than Combat or Dragon leaves the list empty, so no coroutine starts.
        for (int i = 0, n = particleDataList.Count; i < n; ++i)
        {
            StartCoroutine(Create(particleDataList[i].delay, particleDataList[i].prefab, sourceTransform, spawnDirection));
        }
    }

    private IEnumerator Create(float delay, GameObject prefab, Transform sourceTransform, Quaternion spawnDirection)
    {
        yield return new WaitForSeconds(delay);

        // The source is checked after the delay; if it was destroyed meanwhile nothing spawns, and
        // otherwise its position at that moment is used, not its position when Spawn was called.
        if (sourceTransform != null)
        {
            GameObject go = Manager<PoolManager>.Instance.ReuseObject(prefab, sourceTransform.position, spawnDirection);
            float duration = PlayParticles(go);

            yield return new WaitForSeconds(duration);

            Manager<PoolManager>.Instance.ReturnObject(go);
        }
    }

    /// <summary>
    /// Duration starts at the first system's duration plus one second and is raised to any longer
    /// one. Example: durations 2 and 2.5 give 3, while 2 and 4 give 4. With no systems it stays 0,
    /// so the object goes back to the pool after a zero wait.
    /// </summary>
    public static float PlayParticles(GameObject go)
    {
        float duration = 0;

        // Reset Animator
        Animator anim = go.GetComponent<Animator>();
        if (anim != null)
        {
            // Pooled objects are reused, so Rebind puts the animator back in its default state
            // before the effect plays again.
            anim.Rebind();
        }

        // Passing true also collects systems on inactive children.
        ParticleSystem[] particleSystems = go.GetComponentsInChildren<ParticleSystem>(true);
        if (particleSystems != null)
        {
            if (particleSystems.Length > 0)
            {
                duration = particleSystems[0].duration + 1;
            }
            for (int i = 0, n = particleSystems.Length; i < n; ++i)
            {
                if (particleSystems[i].duration > duration)
                {
                    duration = particleSystems[i].duration;
                }

                // Only systems flagged playOnAwake are restarted; any others are left as they are.
                if (particleSystems[i].playOnAwake)
                {
                    particleSystems[i].Play();
                }
            }
        }

        return duration;
    }
}

/// <summary>
/// Pairs a prefab with the delay in seconds before Create spawns it.
/// </summary>
public class ParticleData
{
    public float delay;
    public GameObject prefab;

    public ParticleData(float delay, GameObject prefab)
    {
        this.delay = delay;
        this.prefab = prefab;
    }
}
