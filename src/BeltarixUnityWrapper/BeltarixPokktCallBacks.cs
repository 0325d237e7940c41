/*
 * Java callback proxy for video ad events. Every handler only writes a log line, so download,
 * display, completion, skip, gratify and close events change no game state.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class BeltarixPokktCallBacks : AndroidJavaProxy {
		public BeltarixPokktCallBacks() : base("in.co.cc.nsdk.ad.pokkt.BeltarixPokktCallBacks") {
			Debug.Log ("BeltarixPokktCallBacks constructor");
		}

		public void onDownloadCompleted(float v)
		{
			Debug.Log ("onDownloadCompleted :" + v);
		}
		public void onDownloadFailed(string s)
		{
			Debug.Log ("onDownloadFailed :" + s);
		}
		public void onVideoClosed(bool b)
		{
			Debug.Log ("onVideoClosed :" + b);
		}
		public void onVideoCompleted()
		{
			Debug.Log ("onVideoCompleted");
		}
		public void onVideoDisplayed()
		{
			Debug.Log ("onVideoDisplayed");
		}
		/// <summary>
		/// The videoResponse Java object is received but not read here.
		/// </summary>
		public void onVideoGratified(AndroidJavaObject videoResponse)
		{
			Debug.Log ("onVideoGratified");
		}
		public void onVideoSkipped()
		{
			Debug.Log ("onVideoSkipped :");
		}
	}
}
