/*
 * Proxy created by NSDK.isUserWinner. Both callbacks only log the message they receive, each with
 * the class name as the prefix.
 */
using UnityEngine;
using BeltarixUnityWrapper;


namespace BeltarixUnityWrapper
{
	public class IsWinnerObserver : AndroidJavaProxy {
		public IsWinnerObserver() : base("com.beltarix.rewardsmodule.IsWinnerObserver") {
			Debug.Log ("IsWinnerObserver constructor");
		}

		public void onSuccess(string message){
			Debug.Log ("IsWinnerObserver onSuccess " + message);

		}
		public void onFailure(string message){
			Debug.Log ("IsWinnerObserver onFailure " + message);

		}
	}
}
