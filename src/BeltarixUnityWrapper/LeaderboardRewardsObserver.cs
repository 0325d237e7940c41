/*
 * Proxy created by NSDK.getLeaderboardRewards. Success and failure only log their message strings,
 * so the reward data is not stored or passed on.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class LeaderboardRewardsObserver : AndroidJavaProxy {
		public LeaderboardRewardsObserver() : base("com.beltarix.rewardsmodule.LeaderboardRewardsObserver") {
			Debug.Log ("LeaderboardRewardsObserver constructor");
		}

		public void onSuccess(string message){
			Debug.Log ("LeaderboardRewardsObserver onSuccess " + message);

		}
		public void onFailure(string message){
			Debug.Log ("LeaderboardRewardsObserver onFailure " + message);

		}
	}
}
