/*
 * Handles the main menu. Menu buttons send analytics with the session time, run the menu's exit
 * animations and load the next scene. Escape, when no popup or settings panel is open, shows an
 * exit ad if one is ready and then an exit confirmation that quits the app. Update steps
 * sessionTime in whole seconds to follow Time.time for the analytics calls.
 */
using UnityEngine;
using UI.Abstract;
using DarkTonic.MasterAudio;
using BeltarixUnityWrapper;

namespace UI
{
    public class MainScreen : UI.Abstract.Screen<MainScreen>
    {

        #region Attributes (and Getter, Setter)
        public HomePanel homePanel;
        public Animator cameraAnimator;
        public GameObject settingsPanel;

        /// <summary>
        /// Whole-second counter compared with Time.time, which counts from app start, not from this
        /// scene.
        /// </summary>
        private float sessionTime;
        #endregion
        #region Standards Method
        int interval = 1;

        #endregion
        #region Utilities Method

        public static void Load()
        {
            Singleton<ScreenManager>.Instance.Load("MainScene");

        }
        #endregion

        void Update()
        {
            // While the customised popup is open, the screen ignores Escape and the session
            // counter stops advancing.
            if (Manager<CustomizedPopupPanel>.Instance.customizedPopupContainer.gameObject.activeInHierarchy)
                return;
            if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<GenericPopupManager>.Instance.isShown && !settingsPanel.activeInHierarchy)
            {
                Debug.Log("NAZARASDK.ExitAds.isExitAdReady()" + NAZARASDK.ExitAds.isExitAdReady());
                if (NAZARASDK.ExitAds.isExitAdReady())
                {
                    Debug.Log("NAZARASDK.ExitAds.showExitAd()");
                    NAZARASDK.ExitAds.showExitAd();
                }
                // The exit popup is shown whether or not the ad ran; its confirm callback quits
                // the app.
                Singleton<GenericPopupManager>.Instance.Show("exit", () => { Application.Quit(); }, null, null, false);
            }

            // Adds at most one second per frame: at Time.time 3.2 with sessionTime 3 it becomes 4,
            // so the integer cast in the analytics calls gives roughly the seconds elapsed.
            if (Time.time >= sessionTime)
            {
                sessionTime += interval;
            }

        }

        public void Exit()
        {
            homePanel.Exit();
            cameraAnimator.SetTrigger("TransitionOut");
        }

        public void OnPlayClick()
        {
            MasterAudio.PlaySoundAndForget("ui_buttonclick");

            AnalyticsData.SendFirstMainMenuScreenDataAnalytics(GameActions.Play_Offline.ToString());
            AnalyticsData.SendMainMenuDataAnalytics(GameActions.Play_Offline.ToString(), (int)sessionTime);

            Singleton<UserDataManager>.Instance.LifetimeSession++;

            // The first-play event is sent only once the tutorial is done.
            if (TutorialManager.IsTutorialDone)
            {
                AnalyticsData.SendFirstPlayGameDataAnalytics();
            }
            // Exit starts the home panel and camera out transitions before the gameplay scene load
            // is requested.
            Exit();

            GameplayScreen.Load();
        }

        public void OnShopClick()
        {
            AnalyticsData.SendFirstMainMenuScreenDataAnalytics(GameActions.Shop.ToString());
            AnalyticsData.SendMainMenuDataAnalytics(GameActions.Shop.ToString(), (int)sessionTime);
            Exit();
            MasterAudio.PlaySoundAndForget("ui_buttonclick");
            ShopScreen.Load();
        }

        public void OnWorldSelectionClick()
        {
            AnalyticsData.SendMainMenuDataAnalytics("Selected world", (int)sessionTime);
            Exit();

            EventsManager.UnlockedWorldNotice = false;
            MasterAudio.PlaySoundAndForget("ui_buttonclick");
            WorldSelectionScreen.Load();
        }

        public void OnMoreGamesClick()
        {
            Debug.Log("NAZARASDK.CrossPromotion.isCPReady()" + NAZARASDK.CrossPromotion.isCPReady());
            if (NAZARASDK.CrossPromotion.isCPReady())
            {
                Debug.Log("NAZARASDK.CrossPromotion.showCP()");
                NAZARASDK.CrossPromotion.showCP();
            }
        }

        public void OnCreditsScreenClick()
        {
            Exit();
            MasterAudio.PlaySoundAndForget("ui_buttonclick");
            CreditsScreen.Load();
        }

        public void ShowLeaderboards()
        {
            AnalyticsData.SendFirstMainMenuScreenDataAnalytics(GameActions.Leaderboard.ToString());
            AnalyticsData.SendMainMenuDataAnalytics(GameActions.Leaderboard.ToString(), (int)sessionTime);
            Singleton<GooglePlayServicesManager>.Instance.RequestShowLeaderboards();
        }

        public void ShowAchievements()
        {
            AnalyticsData.SendFirstMainMenuScreenDataAnalytics(GameActions.Achievement.ToString());
            AnalyticsData.SendMainMenuDataAnalytics(GameActions.Achievement.ToString(), (int)sessionTime);
            Singleton<AchievementManager>.Instance.RequestShowAchievements();

        }
    }

}
