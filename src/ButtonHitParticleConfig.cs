/*
 * The effect played on a button when it is pressed (the punch buttons, a world button).
 */
using System;
using UnityEngine;

[Serializable]
public class ButtonHitParticleConfig
{
    public GameObject prefab;
}
