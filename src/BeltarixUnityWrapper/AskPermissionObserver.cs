/*
 * Java listener proxy for the permission request made in NSDK.Start. The callback always hands the
 * result to NSDK first, which continues startup, then raises onAskPermissionCalled.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class AskPermissionObserver : AndroidJavaProxy {
		public AskPermissionObserver() : base("in.co.cc.nsdk.network.observers.AskPermissionObserver") {
			Debug.Log ("AskPermissionObserver constructor");

		}

		public delegate void AskPermission(bool success);
		public event AskPermission onAskPermissionCalled;
		public void onAskPermission(bool success){
			Debug.Log ("onAskPermission");
			NSDK.instance.onAskPermission (success);
			// The null check skips the event when nothing has subscribed.
			if (onAskPermissionCalled != null) {
				onAskPermissionCalled(success);
			}
		}
	}
}
