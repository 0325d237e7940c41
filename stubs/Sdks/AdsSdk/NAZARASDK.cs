// Stand-in for the ads and analytics SDK's engine facade (BeltarixUnityWrapper.NAZARASDK), which on a device calls
// the Java SDK. Here the permission and API-init observers are answered with success, mediation ads
// are ready once initialized and complete through the game's VideoCallback/InterstitialCallback one
// frame after being shown, analytics events are written to the log, and cross promotion, exit ads,
// the offerwall and reward merchandise have nothing available. The game's observers and callbacks
// (AndroidJavaProxy subclasses in the Game assembly) are answered through AndroidJavaProxy.Invoke,
// as the Java side would call them.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BeltarixUnityWrapper
{
    public static class NAZARASDK
    {
        private const string NothingAvailable = "nothing available";

        public static class Util
        {
            private static bool permissionGranted;

            // There is no permission dialog on the stand-in device: the permission is granted.
            public static void askPermission(AndroidJavaObject context, AndroidJavaProxy askPermissionObserver)
            {
                Debug.Log("NAZARASDK Util: permission granted");
                permissionGranted = true;
                askPermissionObserver.Invoke("onAskPermission", new object[] { true });
            }

            public static bool hasPermissionGranted(string permission)
            {
                return permissionGranted;
            }
        }

        public static class Api
        {
            public static void apiInit(AndroidJavaProxy initApiObserver)
            {
                Debug.Log("NAZARASDK Api: initialized");
                initApiObserver.Invoke("onApiInit", new object[] { true, "initialized" });
            }
        }

        public static class Mediation
        {
            private static MediationRunner runner;

            public static void init(AndroidJavaObject context, AndroidJavaProxy videoCallback,
                AndroidJavaProxy interstitialCallback)
            {
                if (runner == null)
                {
                    GameObject gameObject = new GameObject("NAZARASDK Mediation");
                    UnityEngine.Object.DontDestroyOnLoad(gameObject);
                    runner = gameObject.AddComponent<MediationRunner>();
                }
                runner.SetCallbacks(videoCallback, interstitialCallback);
                Debug.Log("NAZARASDK Mediation: initialized");
            }

            public static bool isAdReady()
            {
                return runner != null && runner.InterstitialCallback != null;
            }

            public static bool isVideoAvailable()
            {
                return runner != null && runner.VideoCallback != null;
            }

            public static void showAd()
            {
                if (!isAdReady())
                {
                    Debug.Log("NAZARASDK Mediation: no interstitial ad ready");
                    return;
                }
                Debug.Log("NAZARASDK Mediation: showing an interstitial ad");
                runner.AnswerNextFrame(runner.InterstitialCallback, "onShowAd", "onAdCompleted", "onAdClosed");
            }

            public static void showVideo()
            {
                if (!isVideoAvailable())
                {
                    Debug.Log("NAZARASDK Mediation: no video available");
                    return;
                }
                Debug.Log("NAZARASDK Mediation: showing a video");
                runner.AnswerNextFrame(runner.VideoCallback, "onShowVideo", "onVideoFinished", "onVideoClosed");
            }
        }

        public static class Analytics
        {
            public static void TDLogEvent(string eventName, Dictionary<string, string> eventParams)
            {
                StringBuilder line = new StringBuilder("NAZARASDK Analytics: ").Append(eventName);
                if (eventParams != null)
                {
                    string separator = " {";
                    foreach (KeyValuePair<string, string> pair in eventParams)
                    {
                        line.Append(separator).Append(pair.Key).Append('=').Append(pair.Value);
                        separator = ", ";
                    }
                    if (eventParams.Count > 0)
                    {
                        line.Append('}');
                    }
                }
                Debug.Log(line.ToString());
            }
        }

        public static class CrossPromotion
        {
            public static bool isCPReady()
            {
                return false;
            }

            public static void showCP()
            {
                Debug.Log("NAZARASDK CrossPromotion: " + NothingAvailable);
            }
        }

        public static class ExitAds
        {
            public static bool isExitAdReady()
            {
                return false;
            }

            public static void showExitAd()
            {
                Debug.Log("NAZARASDK ExitAds: " + NothingAvailable);
            }
        }

        public static class Offerwall
        {
            public static void showOfferwall(AndroidJavaProxy fyberObserver)
            {
                Debug.Log("NAZARASDK Offerwall: " + NothingAvailable);
                fyberObserver.Invoke("onFyberError", new object[] { NothingAvailable });
            }
        }

        public static class RewardMerchandise
        {
            public static void init(AndroidJavaObject context, string gameId, bool arg2, bool arg3)
            {
                Debug.Log("NAZARASDK RewardMerchandise: " + NothingAvailable + " for game " + gameId);
            }

            public static bool isCampaignsAvailable()
            {
                return false;
            }

            public static string getCampaignsResponse()
            {
                return string.Empty;
            }

            public static void checkIsUserWinner(AndroidJavaProxy checkIfWinnerObserver)
            {
                Debug.Log("NAZARASDK RewardMerchandise: " + NothingAvailable);
                checkIfWinnerObserver.Invoke("onFailure", new object[] { null, null, -1L });
            }

            public static void isUserWinner(string gameId, AndroidJavaProxy isWinnerObserver)
            {
                Fail(isWinnerObserver);
            }

            public static void checkIfUserIsLevelBaseWinner(string campaignId, string giftId, string level,
                AndroidJavaProxy levelBaseWinnerObserver)
            {
                Fail(levelBaseWinnerObserver);
            }

            public static void getLeaderboardRewards(string campaignId, AndroidJavaProxy leaderboardRewardsObserver)
            {
                Fail(leaderboardRewardsObserver);
            }

            public static void getLevelBaseRewards(string campaignId, AndroidJavaProxy levelBaseRewardsObserver)
            {
                Fail(levelBaseRewardsObserver);
            }

            public static void submitScore(string gameName, string score, string deviceId, string userId,
                AndroidJavaProxy scorePostObserver)
            {
                Fail(scorePostObserver);
            }

            public static void submitWinnerDetails(AndroidJavaProxy checkWinnerDetailsSubmitted)
            {
                NotSubmitted(checkWinnerDetailsSubmitted);
            }

            public static void submitWinnerRewardsDetails(string campaignId, string typeGame, string username,
                string email, string mobile, AndroidJavaProxy checkWinnerDetailsSubmitted)
            {
                NotSubmitted(checkWinnerDetailsSubmitted);
            }

            private static void Fail(AndroidJavaProxy observer)
            {
                Debug.Log("NAZARASDK RewardMerchandise: " + NothingAvailable);
                observer.Invoke("onFailure", new object[] { NothingAvailable });
            }

            private static void NotSubmitted(AndroidJavaProxy observer)
            {
                Debug.Log("NAZARASDK RewardMerchandise: " + NothingAvailable + "; winner details not submitted");
                observer.Invoke("onWinnerDetailsSubmitted", new object[] { false });
            }
        }
    }
}
