/*
 * Java listener proxy for the notification toggle result. It logs success, the new enabled flag
 * and the message, and stores none of them.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class NotificationToggleListener : AndroidJavaProxy {
		public NotificationToggleListener() : base("in.co.cc.nsdk.network.observers.NotificationToggleListener") {
			Debug.Log ("NotificationToggleListener constructor");
		}

		public void onNotificationToggle(bool success, bool isEnable, string message)
		{
			Debug.Log ("onNotificationToggle success:" + success + " isEnable " + isEnable + " message:" + message);

		}
	}
}
