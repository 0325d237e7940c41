/*
 * Proxy created by NSDK.submitScore. Success is ignored, and only a failure's message is logged.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class ScorePostObserver : AndroidJavaProxy {
		public ScorePostObserver() : base("com.beltarix.rewardsmodule.ScorePostObserver") {
			Debug.Log ("ScorePostObserver constructor");
		}
		public void onSuccess(){
		}
		public void onFailure(string error_message){
			Debug.Log ("onFailure " + error_message);
		}
	}
}
