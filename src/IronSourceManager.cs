using DarkTonic.MasterAudio;
using UnityEngine;
using com.ootii.Messages;

public class IronSourceManager : Singleton<IronSourceManager>
{
}
