/*
 * Effects of the sky dragon power button: the orb that carries gained power to it, the effect
 * while the power is full, and the effect when the power is used.
 */
using System;
using UnityEngine;

[Serializable]
public class DragonPowerConfig
{
    public OrbParticleConfig orbParticleConfig;
    public GameObject powerFullPrefab;
    public GameObject powerConsumePrefab;
}
