/*
 * One world of the world selection screen. code is the world's item code (kept in the player's
 * world equipment once unlocked or selected). To unlock it the player needs the unlockable code
 * requiredUnlockable (a key) and costToUnlock coins; scoreToUnlock is the overall score shown as
 * the progress towards that key. Once the key is held, the world shows as unlockable only while
 * requiredWorld is set and not "never"; otherwise it shows as disabled.
 */
using UnityEngine;

public class SelectWorldConfig : ScriptableObject
{
    public string code;
    public string title;
    public string description;
    public string requiredUnlockable = string.Empty;
    public string requiredWorld = string.Empty;
    public int costToUnlock;
    public int scoreToUnlock;
}
