/*
 * Java callback proxy whose success and failure handlers have empty bodies, so either result
 * leaves no trace.
 */
using UnityEngine;
using BeltarixUnityWrapper;


namespace BeltarixUnityWrapper
{
	public class CheckApiObserver : AndroidJavaProxy {
		public CheckApiObserver() : base("in.co.cc.nsdk.rewardmerchandise.RewardsCheckApiObserver") {
			Debug.Log ("RewardsCheckApiObserver constructor");
		}

		public void onSuccess(string message){
		
		}
		public void onFailure(string message){

		}
	}
}
