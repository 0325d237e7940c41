/*
 * Combat effects by code (attackhit, attackmiss, bheemhurt, dashdust, enemyhurt, healthregen).
 * Each code holds one or more effect prefabs, and every spawn picks one of them at random so
 * repeated hits do not all look the same. An unknown code answers null.
 */
using System;
using UnityEngine;

public class CombatParticlesConfig : ScriptableObject
{
    public CombatParticleConfig[] combatParticles = new CombatParticleConfig[0];

    public CombatParticleConfig GetCombatParticlesConfigByCode(string code)
    {
        for (int i = 0, c = combatParticles.Length; i < c; i++)
        {
            if (combatParticles[i].code == code)
            {
                return combatParticles[i];
            }
        }
        return null;
    }
}

[Serializable]
public class CombatParticleConfig
{
    public string code;
    public GameObject[] prefabs = new GameObject[0];

    // Null when the code has no prefab.
    public GameObject GetRandomPrefab()
    {
        if (prefabs == null || prefabs.Length == 0)
        {
            return null;
        }
        return prefabs[UnityEngine.Random.Range(0, prefabs.Length)];
    }
}
