/*
 * Java listener proxy whose callback logs the success flag and the fetched data string, without
 * parsing it.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class NearByObserver : AndroidJavaProxy {
		public NearByObserver() : base("in.co.cc.nsdk.network.observers.NearByObserver") {
			Debug.Log ("NearByObserver constructor");
		}

		public void onNearByFetched(bool success, string nearByData)
		{
			Debug.Log ("NearByObserver success:" + success + " message:" + nearByData);

		}
	}
}
