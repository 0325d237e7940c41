/*
 * Receives the mediation SDK's interstitial-ad events and passes each one, with its details as a
 * dictionary, to the NSDK handler of the same name.
 */
using System.Collections.Generic;
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class InterstitialCallback : AndroidJavaProxy {
		public InterstitialCallback() : base("in.co.cc.nsdk.ad.mediation.InterstitialCallback") {
			Debug.Log ("InterstitialCallback constructor");
		}

		public void onAdStarted(AndroidJavaObject map){
			Debug.Log ("onAdStarted");
			NSDK.instance.onAdStarted (ToDictionary (map));
		}

		public void onAdCompleted(AndroidJavaObject map){
			Debug.Log ("onAdCompleted");
			NSDK.instance.onAdCompleted (ToDictionary (map));
		}

		public void onAdSkipped(AndroidJavaObject map){
			Debug.Log ("onAdSkipped");
			NSDK.instance.onAdSkipped (ToDictionary (map));
		}

		public void onAdLoaded(AndroidJavaObject map){
			Debug.Log ("onAdLoaded");
			NSDK.instance.onAdLoaded (ToDictionary (map));
		}

		public void onAdClicked(AndroidJavaObject map){
			Debug.Log ("onAdClicked");
			NSDK.instance.onAdClicked (ToDictionary (map));
		}

		public void onAdErrorReceived(AndroidJavaObject map){
			Debug.Log ("onAdErrorReceived");
			NSDK.instance.onAdErrorReceived (ToDictionary (map));
		}

		public void onAdClosed(AndroidJavaObject map){
			Debug.Log ("onAdClosed");
			NSDK.instance.onAdClosed (ToDictionary (map));
		}

		public void onShowAd(AndroidJavaObject map){
			Debug.Log ("onShowAd");
			NSDK.instance.onShowAd (ToDictionary (map));
		}

		public void onAdRequestSend(AndroidJavaObject map){
			Debug.Log ("onAdRequestSend");
			NSDK.instance.onAdRequestSend (ToDictionary (map));
		}

		public void onAdOpened(AndroidJavaObject map){
			Debug.Log ("onAdOpened");
			NSDK.instance.onAdOpened (ToDictionary (map));
		}

		// The Java side sends each event's details as a java.util.Map<String, String>.
		static Dictionary<string, string> ToDictionary(AndroidJavaObject map){
			Dictionary<string, string> dic = new Dictionary<string, string> ();
			if (map == null) {
				return dic;
			}
			AndroidJavaObject keys = map.Call<AndroidJavaObject> ("keySet").Call<AndroidJavaObject> ("iterator");
			while (keys.Call<bool> ("hasNext")) {
				string key = keys.Call<string> ("next");
				dic [key] = map.Call<string> ("get", key);
			}
			return dic;
		}
	}
}
