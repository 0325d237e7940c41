/*
 * Java listener proxy for a topic subscription. The callback only logs the success flag and
 * message, and no subscription state is kept.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class NotificationSubscribeObserver : AndroidJavaProxy {
		public NotificationSubscribeObserver() : base("in.co.cc.nsdk.network.observers.NotificationSubscribeObserver") {
			Debug.Log ("NotificationSubscribeObserver constructor");
		}

		public void onTopicSubscribed(bool success, string message)
		{
			Debug.Log ("onTopicSubscribed success:" + success + " message:" + message);

		}
	}
}
