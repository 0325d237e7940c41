/*
 * Proxy created by NSDK.checkIfUserIsLevelBaseWinner. Both callbacks only log their message
 * string, with the class name as the prefix.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class LevelBaseWinnerObserver : AndroidJavaProxy {
		public LevelBaseWinnerObserver() : base("com.beltarix.rewardsmodule.LevelBaseWinnerObserver") {
			Debug.Log ("LevelBaseWinnerObserver constructor");
		}

		public void onSuccess(string message){
			Debug.Log ("LevelBaseWinnerObserver onSuccess " + message);

		}
		public void onFailure(string message){
			Debug.Log ("LevelBaseWinnerObserver onFailure " + message);

		}
	}
}
