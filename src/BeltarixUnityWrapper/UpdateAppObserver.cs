/*
 * Java listener proxy whose app-update callback only logs the success flag and message. Nothing
 * else reacts to it.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class UpdateAppObserver : AndroidJavaProxy {
		public UpdateAppObserver() : base("in.co.cc.nsdk.network.observers.UpdateAppObserver") {
			Debug.Log ("UpdateAppObserver constructor");
		}

		public void onAppUpdated(bool success, string message)
		{
			Debug.Log ("onAppUpdated success:" + success + " message:" + message);

		}
	}
}
