/*
 * Java listener proxy whose terminate callback only logs the success flag and message. Nothing
 * else reacts to it.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class TerminateObserver : AndroidJavaProxy {
		public TerminateObserver() : base("in.co.cc.nsdk.network.observers.TerminateObserver") {
			Debug.Log ("TerminateObserver constructor");
		}

		public void onTerminated(bool success, string message)
		{
			Debug.Log ("onTerminated success:" + success + " message:" + message);

		}
	}
}
