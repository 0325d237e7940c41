/*
 * Asset listing all worlds, which WorldManager loads and indexes by world ID minus one.
 */
using System.Collections.Generic;

using UnityEngine;



[System.Serializable]
public class WorldEditorDatas : ScriptableObject

{

    [SerializeField]
    public List<WorldScriptableObject> worlds;

}
