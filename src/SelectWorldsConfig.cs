/*
 * The worlds offered on the world selection screen, in their order. A world's index is 1-based,
 * the form WorldManager.SetCurrentWorld takes (it subtracts one to index the world data); a world
 * that is not in the list answers 0.
 */
using UnityEngine;

public class SelectWorldsConfig : ScriptableObject
{
    public SelectWorldConfig[] worlds = new SelectWorldConfig[0];

    public SelectWorldConfig GetSelectWorldConfigByCode(string code)
    {
        for (int i = 0, c = worlds.Length; i < c; i++)
        {
            if (worlds[i] != null && worlds[i].code == code)
            {
                return worlds[i];
            }
        }
        return null;
    }

    public int GetIndexOfSelectedWorld(SelectWorldConfig selectWorldConfig)
    {
        for (int i = 0, c = worlds.Length; i < c; i++)
        {
            if (worlds[i] == selectWorldConfig)
            {
                return i + 1;
            }
        }
        return 0;
    }
}
