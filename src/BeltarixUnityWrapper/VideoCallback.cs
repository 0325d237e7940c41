/*
 * Receives the mediation SDK's rewarded-video events and passes each one, with its details as a
 * dictionary, to the NSDK handler of the same name.
 */
using System.Collections.Generic;
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class VideoCallback : AndroidJavaProxy {
		public VideoCallback() : base("in.co.cc.nsdk.ad.mediation.VideoCallback") {
			Debug.Log ("VideoCallback constructor");
		}

		public void onVideoDownloadCompleted(AndroidJavaObject map){
			Debug.Log ("onVideoDownloadCompleted");
			NSDK.instance.onVideoDownloadCompleted (ToDictionary (map));
		}

		public void onVideoFinished(AndroidJavaObject map){
			Debug.Log ("onVideoFinished");
			NSDK.instance.onVideoFinished (ToDictionary (map));
		}

		public void onVideoClosed(AndroidJavaObject map){
			Debug.Log ("onVideoClosed");
			NSDK.instance.onVideoClosed (ToDictionary (map));
		}

		public void onVideoErrorReceived(AndroidJavaObject map){
			Debug.Log ("onVideoErrorReceived");
			NSDK.instance.onVideoErrorReceived (ToDictionary (map));
		}

		public void onShowVideo(AndroidJavaObject map){
			Debug.Log ("onShowVideo");
			NSDK.instance.onShowVideo (ToDictionary (map));
		}

		// The Java side sends each event's details as a java.util.Map<String, String>.
		internal static Dictionary<string, string> ToDictionary(AndroidJavaObject map){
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
