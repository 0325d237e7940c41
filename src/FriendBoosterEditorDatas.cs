/*
 * Asset holding the list of friend booster definitions as one serialized collection.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendBoosterEditorDatas : ScriptableObject
{
    [SerializeField]
    public List<FriendBoosterScriptableObject> friends = new List<FriendBoosterScriptableObject>();
}
