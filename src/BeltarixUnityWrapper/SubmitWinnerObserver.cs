/*
 * Proxy whose single callback passes the winner-declared flag to NSDK.onWinnerDeclared, where both
 * branches are empty.
 */
using UnityEngine;
using BeltarixUnityWrapper;

namespace BeltarixUnityWrapper
{
	public class SubmitWinnerObserver : AndroidJavaProxy {
		public SubmitWinnerObserver() : base("in.co.cc.nsdk.rewardmerchandise.SubmitWinnerListener") {
			Debug.Log ("SubmitWinnerObserver constructor");
		}

		public void onWinnerDeclared(bool isWinnerDeclared){
			NSDK.instance.onWinnerDeclared (isWinnerDeclared);
		}
	}
}
