/*
 * One world's asset: its name, the score needed for its key, the key sprite, and the ordered
 * levels LevelManager plays through.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WorldScriptableObject : ScriptableObject
{
    public bool toggleID;
    public string worldName = "New World";
    public int scoreToGetKey = 100;
    public Sprite keyImage;
    [SerializeField]
    public List<LevelScriptableObject> levels;
}
