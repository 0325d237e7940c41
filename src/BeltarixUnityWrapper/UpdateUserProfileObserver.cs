/*
 * Java listener proxy for a profile update result. The callback only logs the success flag and
 * message, and no profile state is kept.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class UpdateUserProfileObserver : AndroidJavaProxy {
		public UpdateUserProfileObserver() : base("in.co.cc.nsdk.network.observers.UpdateUserProfileObserver") {
			Debug.Log ("UpdateUserProfileObserver constructor");
		}

		public void onUserUpdated(bool success, string message)
		{
			Debug.Log ("onUserUpdated success:" + success + " message:" + message);

		}
	}
}
