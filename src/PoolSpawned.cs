/*
 * Attaches one public integer, poolKey, to a game object as a component.
 */
using UnityEngine;

public class PoolSpawned : MonoBehaviour
{
    public int poolKey;
}
