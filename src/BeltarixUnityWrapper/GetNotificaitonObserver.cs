/*
 * Java listener proxy whose fetch callback only logs the success flag, with the error text
 * labelled as message.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class GetNotificaitonObserver : AndroidJavaProxy {
		public GetNotificaitonObserver() : base("in.co.cc.nsdk.network.observers.GetNotificaitonObserver") {
			Debug.Log ("GetNotificaitonObserver constructor");
		}

		public void onNotificationFetched(bool success, string error)
		{
			Debug.Log ("onNotificationFetched success:" + success + " message:" + error);

		}
	}
}
