/*
 * Proxy created by NSDK.getLevelBaseRewards. Success and failure only log their message strings,
 * so the reward data is not stored or passed on.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class LevelBaseRewardsObserver : AndroidJavaProxy {
		public LevelBaseRewardsObserver() : base("com.beltarix.rewardsmodule.LevelBaseRewardsObserver") {
			Debug.Log ("LevelBaseRewardsObserver constructor");
		}

		public void onSuccess(string message){
			Debug.Log ("LevelBaseRewardsObserver onSuccess " + message);

		}
		public void onFailure(string message){
			Debug.Log ("LevelBaseRewardsObserver onFailure " + message);

		}
	}
}
