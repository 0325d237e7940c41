/*
 * Proxy for an increment result. It logs success and the response string, while the Java object a
 * is not read.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class IncrementObserver : AndroidJavaProxy {
		public IncrementObserver() : base("in.co.cc.nsdk.network.observers.achievemnts.IncrementObserver") {
			Debug.Log ("IncrementObserver constructor");
		}

		public void onIncremented(bool success, AndroidJavaObject a, string response)
		{
			Debug.Log ("onIncremented success:" + success + " response:" + response);

		}
	}
}
