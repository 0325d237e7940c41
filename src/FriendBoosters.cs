/*
 * Declares an empty friend-booster screen controller and a component holding one booster entry's
 * UI references, cost display, effects and its FriendBoosterScriptableObject.
 */
using DarkTonic.MasterAudio;
using UI.Abstract;
using UnityEngine;
using UnityEngine.UI;

#region Controller

public class FriendBoosterController : Screen<FriendBoosterController>
{
    
}

#endregion

#region UI Element

public class FriendBoosterUIElement : MonoBehaviour
{
    public Transform myTransform;
    public Button button;
    public Image image;
    public Text costText;
    public HorizontalLayoutGroup costLayoutGroup;
    public GameObject check;
    public GameObject coinImageGameObject;
    public GameObject particle;
    public FriendBoosterScriptableObject friend;
}

#endregion
