/*
 * Java listener proxy whose push-result callback only logs the success flag and message. Nothing
 * else reacts to it.
 */
using UnityEngine;
using BeltarixUnityWrapper;
namespace BeltarixUnityWrapper
{
	public class PostNotificationObserver : AndroidJavaProxy {
		public PostNotificationObserver() : base("in.co.cc.nsdk.network.observers.PostNotificationObserver") {
			Debug.Log ("PostNotificationObserver constructor");
		}

		public void onNotificationPushed(bool success, string message)
		{
			Debug.Log ("onNotificationPushed success:" + success + " message:" + message);

		}
	}
}
