/*
 * Proxy for the API-init result, created in NSDK.onAskPermission. The callback hands success and
 * message to NSDK, which starts mediation, then raises onApiInitCalled.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class InitApiObserver : AndroidJavaProxy {
		public InitApiObserver() : base("in.co.cc.nsdk.network.observers.InitApiObserver") {
			Debug.Log ("InitApiObserver constructor");
		}

		public delegate void ApiInit(bool success, string message);
		public event ApiInit onApiInitCalled;

		public void onApiInit(bool success, string message)
		{
			Debug.Log ("onAPiInit success:" + success + " message:" + message);
			// NSDK.instance is assigned in NSDK.Start. If it is still null, this line throws a
			// NullReferenceException.
			NSDK.instance.onApiInit (success, message);
			if (onApiInitCalled != null) {
				onApiInitCalled(success, message);
			}
		}
	}
}
