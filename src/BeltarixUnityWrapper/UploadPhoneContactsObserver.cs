/*
 * Java listener proxy for the contacts upload result. The callback only logs the success flag and
 * message, and nothing is retried or stored.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class UploadPhoneContactsObserver : AndroidJavaProxy {
		public UploadPhoneContactsObserver() : base("in.co.cc.nsdk.network.observers.UploadPhoneContactsObserver") {
			Debug.Log ("UploadPhoneContactsObserver constructor");
		}

		public void onPhoneContactsUploaded(bool success, string message)
		{
			Debug.Log ("onPhoneContactsUploaded success:" + success + " message:" + message);

		}
	}
}
