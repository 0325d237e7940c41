/*
 * Declares an empty singleton component with no behaviour of its own.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class IronSourceManager : Singleton<IronSourceManager>
{
}
