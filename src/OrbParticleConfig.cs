/*
 * An orb that flies across the screen to a counter (a coin, a heart, the key, dragon power): its
 * prefab, the prefab played where it lands, the delay before it starts, the force of its curve
 * and its flight time in seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class OrbParticleConfig
{
    public GameObject prefab;
    public GameObject endPrefab;
    public float delay;
    public float force = 20f;
    public float duration = 1f;
}
