/*
 * Persistent game-side front for the Android SDK. Start stores the current activity and asks for
 * permissions, and the results chain through onAskPermission and onApiInit to start ad mediation.
 * Interstitial and video requests store optional finish and error actions. Ad callbacks only raise
 * flags, and Update runs and clears the stored actions on the next frame. The remaining public
 * methods forward reward-merchandise, offerwall and permission calls to the SDK wrapper, each with
 * a new observer proxy.
 */
using UnityEngine;
using BeltarixUnityWrapper;
using System;
using System.Collections.Generic;

public class NSDK : Singleton<NSDK> {
    /// <summary>
    /// Holds the current Unity activity, fetched in Start. It is null until Start runs, and the SDK
    /// init calls need it.
    /// </summary>
    public static AndroidJavaObject context;
    public static string levelToLoad;
    /// <summary>
    /// Assigned in Start, separately from the Singleton base. The observer proxies call back into
    /// NSDK through this field.
    /// </summary>
    public static NSDK instance;
    public static string TAG = "NazUnity";
    private static string RM_GAME_ID = "-1";
    /// <summary>
    /// While this is false, Start skips the reward-merchandise init that uses RM_GAME_ID.
    /// </summary>
    private bool isRewardOn = false;



    /// <summary>
    /// Actions stored by ShowVideo and ShowInterstitial. Update invokes each one at most once and
    /// then clears it.
    /// </summary>
    System.Action onAdVideoFinished;
    System.Action onAdInterstitialFinished;

    System.Action onAdVideoError;
    System.Action onAdInterstitialError;

    bool isReviveVideoAds = false;
    Rect rect1 = new Rect(50, 50, 100, 100);
    Rect rect2 = new Rect(200, 50, 100, 100);
    Rect rect3 = new Rect(350, 50, 100, 100);
    public static bool showAdsFlag = false;
    void Awake(){
		Debug.Log ("===== NSDK Awake");
		// Keeps this object, and any stored ad actions, alive across scene loads.
		DontDestroyOnLoad (this);
	}

	void Start () {

		Debug.Log("===== NSDK Start");
		// This must be set before askPermission, because the permission callback reaches NSDK
		// through it.
		instance = this;
		AndroidJavaClass unity_class = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		context = unity_class.GetStatic<AndroidJavaObject> ("currentActivity");

		BeltarixUnityWrapper.AskPermissionObserver askPermissionObserver = new BeltarixUnityWrapper.AskPermissionObserver ();
		BeltarixUnityWrapper.NAZARASDK.Util.askPermission (context, askPermissionObserver);
		if (isRewardOn) {
			BeltarixUnityWrapper.NAZARASDK.RewardMerchandise.init (context, RM_GAME_ID, true, false);
		}
	}

	/// <summary>
	/// Second startup step. It runs on the permission result without checking success, so API init
	/// starts whether or not permission was granted.
	/// </summary>
	public void onAskPermission(bool success){
		BeltarixUnityWrapper.InitApiObserver initApiObserver = new BeltarixUnityWrapper.InitApiObserver ();
		BeltarixUnityWrapper.NAZARASDK.Api.apiInit (initApiObserver);


	}
	private void OnDestroy(){
		
	}
	public void onApiInit(bool success, string message){
		Debug.Log("===== NSDK onApiInit " + success + " " + message);
		// Third startup step. Mediation starts after API init whatever its success value, and the
		// two callback objects passed here receive the ad events.
		BeltarixUnityWrapper.NAZARASDK.Mediation.init (
			context,
			new BeltarixUnityWrapper.VideoCallback (),
			new BeltarixUnityWrapper.InterstitialCallback ());
	}

	/// <summary>
	/// Returns false, without showing an ad or storing actions, when the removeads item is
	/// unlocked. Otherwise it replaces any earlier stored actions, so only the latest caller is
	/// notified.
	/// </summary>
	public bool ShowInterstitial(System.Action onFinished = null, System.Action onError = null){
		if (Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked ("removeads")) {
			return false;
		}
		onAdInterstitialFinished = onFinished;
		onAdInterstitialError = onError;
		BeltarixUnityWrapper.NAZARASDK.Mediation.showAd();
		return true;
    }

	public bool IsReady(){

		return BeltarixUnityWrapper.NAZARASDK.Mediation.isAdReady();
    }

	/// <summary>
	/// Overwrites any earlier video actions. If onFinished is null, a finished video sets no flag
	/// and nothing runs.
	/// </summary>
	public void ShowVideo(System.Action onFinished, System.Action onError = null){

		onAdVideoFinished = onFinished;
		onAdVideoError = onError;
  
		BeltarixUnityWrapper.NAZARASDK.Mediation.showVideo();
		
    }
	/// <summary>
	/// Shows a video without touching the stored actions, so actions from an earlier ShowVideo call
	/// can still fire.
	/// </summary>
	public void ShowVideo(){
		
		BeltarixUnityWrapper.NAZARASDK.Mediation.showVideo();
	}
	public bool isVideoAvailable(){
		return BeltarixUnityWrapper.NAZARASDK.Mediation.isVideoAvailable ();
	}

    

	public void onVideoDownloadCompleted(Dictionary<string, string> dic){

    }
	/// <summary>
	/// Runs inside an SDK callback, so it only sets flags for Update. Clearing the error flag means
	/// that when an error and then a finish arrive before the next frame, only the finish action
	/// runs.
	/// </summary>
	public void onVideoFinished(Dictionary<string, string> dic){
		if (onAdVideoFinished != null) {
			isVideoFinished = true;
			isVideoErrorReceived = false;
		}

    }

	public void onVideoClosed(Dictionary<string, string> dic){

    }
	/// <summary>
	/// Sets the flag only when an error action is stored. It leaves isVideoFinished unchanged.
	/// </summary>
	public void onVideoErrorReceived(Dictionary<string, string> dic){
		if (onAdVideoError != null) {
			isVideoErrorReceived = true;
		}
    }
	public void onShowVideo(Dictionary<string, string> dic){

	}

	public void onAdStarted(Dictionary<string, string> dic){

    }
	/// <summary>
	/// Same flag pattern as onVideoFinished, applied to the interstitial actions.
	/// </summary>
	public void onAdCompleted(Dictionary<string, string> dic){
       
		if (onAdInterstitialFinished != null) {
			isAdCompleted = true;
			isAdErrorReceived = false;
		}

    }
	public void onAdSkipped(Dictionary<string, string> dic){

	}
	public void onAdLoaded(Dictionary<string, string> dic){

    }
	public void onAdClicked(Dictionary<string, string> dic){

    }
	public void onAdErrorReceived(Dictionary<string, string> dic){
		if (onAdInterstitialError != null) {
			isAdErrorReceived = true;
		}


    }
	public void onAdClosed(Dictionary<string, string> dic){

    }
	public void onShowAd(Dictionary<string, string> dic){

	}

	public void onAdRequestSend(Dictionary<string, string> dic){

    }
	public void onAdOpened(Dictionary<string, string> dic){

	}

    /// <summary>
    /// These flags are set by the callbacks above and cleared by Update after the matching action
    /// runs.
    /// </summary>
    bool isVideoFinished;
    bool isVideoErrorReceived;
    bool isAdCompleted;
    bool isAdErrorReceived;
    // Update is called once per frame
    void Update () {
		// Example: ShowVideo(a, b), then a finish callback sets isVideoFinished. The next frame
		// runs a and clears both a and b, so a later error callback finds no action and sets no
		// flag.
		if (isVideoFinished) {
			onAdVideoFinished ();
			onAdVideoFinished = null;
			onAdVideoError = null;
			isVideoFinished = false;
		}
		// An error clears only the error action, so the finish action stays stored.
		if (isVideoErrorReceived) {
			onAdVideoError ();
			onAdVideoError = null;
			isVideoErrorReceived = false;

		}
		if (isAdCompleted) {
			onAdInterstitialFinished ();
			onAdInterstitialFinished = null;
			onAdInterstitialError = null;
			isAdCompleted = false;
		}
		if (isAdErrorReceived) {
			onAdInterstitialError ();
			onAdInterstitialError = null;
			isAdErrorReceived = false;

		}
      
    }
    void OnApplicationPause(bool pauseStatus)
    {
        
    }

	public bool hasPermissionGranted(string permission){
		return BeltarixUnityWrapper.NAZARASDK.Util.hasPermissionGranted (permission);
	}

	/// <summary>
	/// Called by RewardMerchandiseObserver. On success it submits winner details at once with a new
	/// observer, and the failure's dates and remaining time are not acted on.
	/// </summary>
	public void onRewardMerchandise(bool success, string startDate, string endDate, long remainingTime){
		if (success) {
			BeltarixUnityWrapper.NAZARASDK.RewardMerchandise.submitWinnerDetails (new BeltarixUnityWrapper.CheckWinnerDetailsSubmitted ());
		
		} else {
		}
	}

	public void onWinnerDeclared(bool isWinnerDeclared){
		if (isWinnerDeclared) {
		
		} else {
		
		}
	}

	/// <summary>
	/// Opens the offerwall, passing a FyberObserver that receives its coin and error callbacks.
	/// </summary>
	public void TDLogEvent(){

		BeltarixUnityWrapper.NAZARASDK.Offerwall.showOfferwall (new BeltarixUnityWrapper.FyberObserver ());

	}
	/// <summary>
	/// Each wrapper from here on builds a new observer per call. Results arrive only through that
	/// observer's own callbacks, not through NSDK's fields.
	/// </summary>
	public void checkIsUserWinner(){
		BeltarixUnityWrapper.NAZARASDK.RewardMerchandise.checkIsUserWinner (new BeltarixUnityWrapper.CheckIfWinnerObserver());
	}

	public void submitWinnerDetails(){

		BeltarixUnityWrapper.NAZARASDK.RewardMerchandise.submitWinnerDetails (new BeltarixUnityWrapper.CheckWinnerDetailsSubmitted ());
	}
	public bool isCampaignsAvailable(){

		return BeltarixUnityWrapper.NAZARASDK.RewardMerchandise.isCampaignsAvailable ();

	}

	public string getCampaignsResponse(){
		return BeltarixUnityWrapper.NAZARASDK.RewardMerchandise.getCampaignsResponse ();
	}
	public void isUserWinner(string gameId){
		BeltarixUnityWrapper.NAZARASDK.RewardMerchandise.isUserWinner (gameId, new BeltarixUnityWrapper.IsWinnerObserver ());
	}
	public void checkIfUserIsLevelBaseWinner(string campaignID, string giftId, string level){
		BeltarixUnityWrapper.NAZARASDK.RewardMerchandise.checkIfUserIsLevelBaseWinner
		(campaignID, giftId, level, new BeltarixUnityWrapper.LevelBaseWinnerObserver ());
	}
	public void getLeaderboardRewards(string campaignId){
		BeltarixUnityWrapper.NAZARASDK.RewardMerchandise.getLeaderboardRewards (campaignId, new BeltarixUnityWrapper.LeaderboardRewardsObserver ());
	}
	public void getLevelBaseRewards(string campaignId){
		BeltarixUnityWrapper.NAZARASDK.RewardMerchandise.getLevelBaseRewards (campaignId, new BeltarixUnityWrapper.LevelBaseRewardsObserver ());
	}
	/// <summary>
	/// Passes the winner's contact fields straight through, and the result goes to a new
	/// CheckWinnerDetailsSubmitted.
	/// </summary>
	public void submitWinnerRewardsDetails(string campaignId, string type_game, string username, string email, string mobile){
		BeltarixUnityWrapper.NAZARASDK.RewardMerchandise.
		submitWinnerRewardsDetails(campaignId, type_game, username, email, mobile, new BeltarixUnityWrapper.CheckWinnerDetailsSubmitted ());
	}
		
	public void submitScore(string gameName, string score, string deviceID, string userID){
		BeltarixUnityWrapper.NAZARASDK.RewardMerchandise.submitScore(gameName, score, deviceID, userID, new BeltarixUnityWrapper.ScorePostObserver ());
	}

	public static bool draw;
	void OnGUI(){
	}
	public static int callCount;

}
