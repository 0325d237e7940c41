/*
 * Sky dragon attack effects by code (tailswipe, dragonroar, wingblast, firebreath). Each attack
 * has an effect on the dragon and one on the ground, each started after its own delay in seconds
 * from the attack. An unknown code answers null.
 */
using System;
using UnityEngine;

public class DragonParticlesConfig : ScriptableObject
{
    public DragonParticleConfig[] dragonParticles = new DragonParticleConfig[0];

    public DragonParticleConfig GetDragonParticlesConfigByCode(string code)
    {
        for (int i = 0, c = dragonParticles.Length; i < c; i++)
        {
            if (dragonParticles[i].code == code)
            {
                return dragonParticles[i];
            }
        }
        return null;
    }
}

[Serializable]
public class DragonParticleConfig
{
    public string code;
    public GameObject dragon;
    public float delayDragon;
    public GameObject ground;
    public float delayGround;
}
