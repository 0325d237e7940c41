/*
 * Turns the Java success and failure callbacks into a single NSDK.onRewardMerchandise call.
 * Success passes null dates and -1 remaining time, and failure passes the values it received.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class RewardMerchandiseObserver : AndroidJavaProxy {
		public RewardMerchandiseObserver() : base("in.co.cc.nsdk.rewardmerchandise.RewardMerchandiseCallback") {
			Debug.Log ("RewardMerchandiseObserver constructor");
		}

		public void onSuccess(){
			NSDK.instance.onRewardMerchandise (true, null, null, -1);
		}
		public void onFailure(string startDate, string endDate, long remainingTime){
			NSDK.instance.onRewardMerchandise (false, startDate, endDate, remainingTime);
		}
	}
}
