/*
 * Receives the mediation SDK's interstitial-ad events and passes each one, with its details as a
 * dictionary, to the NSDK handler of the same name.
 */
using System.Collections.Generic;
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	/// <summary>
	/// Unity routes each call of the Java interface named in the base constructor to the C# method
	/// with the same name, so these method names must match that interface's methods.
	/// </summary>
	public class InterstitialCallback : AndroidJavaProxy {
		public InterstitialCallback() : base("in.co.cc.nsdk.ad.mediation.InterstitialCallback") {
			Debug.Log ("InterstitialCallback constructor");
		}

		public void onAdStarted(AndroidJavaObject map){
			// Every handler logs its event name before passing the details on, so the console
			// shows the order in which the SDK fired them.
			Debug.Log ("onAdStarted");
			// Each handler reuses VideoCallback.ToDictionary to turn the Java map into a
			// dictionary, an empty one when the map is null, before handing it to the NSDK
			// instance.
			NSDK.instance.onAdStarted (VideoCallback.ToDictionary (map));
		}

		public void onAdCompleted(AndroidJavaObject map){
			Debug.Log ("onAdCompleted");
			NSDK.instance.onAdCompleted (VideoCallback.ToDictionary (map));
		}

		public void onAdSkipped(AndroidJavaObject map){
			Debug.Log ("onAdSkipped");
			NSDK.instance.onAdSkipped (VideoCallback.ToDictionary (map));
		}

		public void onAdLoaded(AndroidJavaObject map){
			Debug.Log ("onAdLoaded");
			NSDK.instance.onAdLoaded (VideoCallback.ToDictionary (map));
		}

		public void onAdClicked(AndroidJavaObject map){
			Debug.Log ("onAdClicked");
			NSDK.instance.onAdClicked (VideoCallback.ToDictionary (map));
		}

		public void onAdErrorReceived(AndroidJavaObject map){
			Debug.Log ("onAdErrorReceived");
			NSDK.instance.onAdErrorReceived (VideoCallback.ToDictionary (map));
		}

		public void onAdClosed(AndroidJavaObject map){
			Debug.Log ("onAdClosed");
			NSDK.instance.onAdClosed (VideoCallback.ToDictionary (map));
		}

		public void onShowAd(AndroidJavaObject map){
			Debug.Log ("onShowAd");
			NSDK.instance.onShowAd (VideoCallback.ToDictionary (map));
		}

		public void onAdRequestSend(AndroidJavaObject map){
			Debug.Log ("onAdRequestSend");
			NSDK.instance.onAdRequestSend (VideoCallback.ToDictionary (map));
		}

		public void onAdOpened(AndroidJavaObject map){
			Debug.Log ("onAdOpened");
			NSDK.instance.onAdOpened (VideoCallback.ToDictionary (map));
		}
	}
}
