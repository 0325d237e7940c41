/*
 * Proxy that NSDK.TDLogEvent hands to the offerwall. The coin and error callbacks only log what
 * they receive, so coins are not credited anywhere here.
 */
using System;
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class FyberObserver : AndroidJavaProxy {
		public FyberObserver() : base("in.co.cc.nsdk.network.observers.FyberObserver") {
			Debug.Log ("FyberObserver constructor");
		}

		public static AndroidJavaObject ad;

		public void onFyberCoinsReceived(int fyberCoins){
			Debug.Log("Fyber Coins Received " + fyberCoins);
		}
		public void onFyberError(String error_message){
			Debug.Log("Fyber Error " + error_message);
		}
	}
}
