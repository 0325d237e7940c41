/*
 * Java listener proxy whose fetch callback only logs the success flag and error text. No user data
 * is kept.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class UserProfileObserver : AndroidJavaProxy {
		public UserProfileObserver() : base("in.co.cc.nsdk.network.observers.UserProfileObserver") {
			Debug.Log ("UserProfileObserver");
		}

		public void onUserFetched(bool success, string error)
		{
			Debug.Log ("onUserFetched callback Called " + success +  "error:" + error);
		}
	}
}
