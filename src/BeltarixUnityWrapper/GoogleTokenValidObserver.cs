/*
 * Java listener proxy for token verification. It only logs the result, with no space before the
 * Error label.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class GoogleTokenValidObserver : AndroidJavaProxy {
		public GoogleTokenValidObserver() : base("in.co.cc.nsdk.network.observers.GoogleTokenValidObserver") {
			Debug.Log ("GoogleTokenValidObserver constructor");
		}

		public void onTokenVerified(bool success, string error)
		{
			Debug.Log ("onTokenVerified Success:" + success +  "Error:" + error);

		}
	}
}
