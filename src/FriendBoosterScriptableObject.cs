/*
 * Asset for one friend booster: name, description, cost, type and image, with defaults for new
 * instances.
 */
using UnityEngine;



[System.Serializable]
public class FriendBoosterScriptableObject : ScriptableObject

{

    public bool toggleID;

    public string friendName = "New Friend";

    public string friendDesc = "This is a new friend.";

    public int friendCost;

    public FriendBoosterType friendType;

	public Sprite friendImage;

}
