/*
 * Shows the booster screen that sends the player into a normal game, a tournament game, or back to
 * the main menu. Awake picks which play button is visible from TournamentManager.IsTournamentMode
 * and empties the tournament start and end data dictionaries, which OnPlayTournamentClick then
 * fills. Every exit path plays the click sound, calls navPanel.Exit and then loads the next scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Abstract;
using DarkTonic.MasterAudio;
using BeltarixUnityWrapper;

namespace UI
{
    public class BoosterScreen : Screen<BoosterScreen>
    {
        /// <summary>
        /// Static, so it outlives this screen's scene; OnBackClick sets it to true just before
        /// MainScreen.Load.
        /// </summary>
        [HideInInspector]
        public static bool backButtonClicked = false;

        [System.Serializable]
        public class BoosterScreenView
        {
            public Button playButton;
            public Button competeButton;
        }

        public NavigationPanel navPanel;

        public BoosterScreenView view;

        /// <summary>
        /// Static so other screens can open this one by scene name without holding an instance.
        /// </summary>
        public static void Load()
        {
            ScreenManager.Instance.Load("BoosterScene");
        }

        void Awake()
        {
            // Only one of the two buttons is visible: play outside tournament mode, compete inside
            // it.
            view.playButton.gameObject.SetActive(!TournamentManager.IsTournamentMode);
            view.competeButton.gameObject.SetActive(TournamentManager.IsTournamentMode);

            TournamentManager.tournamentGameStartDatas.Clear();
            TournamentManager.tournamentGameEndDatas.Clear();
        }

        void Update()
        {
            // Escape is ignored before the tutorial is done, while a generic popup is open, or
            // while a screen transition is running.
            if (TutorialManager.IsTutorialDone && Input.GetKeyDown(KeyCode.Escape) && !GenericPopupManager.Instance.isShown && !ScreenManager.Instance.isTransitioning)
            {
                this.OnBackClick();
            }
        }

        public void OnPlayClick()
        {
            AnalyticsData.SendPlayAnalytics(false, false, FriendBoosterType.None);
            MasterAudio.PlaySoundAndForget("ui_buttonclick", 1.0f);

            // Counted on every play press, before the first-play analytics call.
            UserDataManager.Instance.LifetimeSession++;
            if (TutorialManager.IsTutorialDone)
            {
                AnalyticsData.SendFirstPlayGameDataAnalytics();
            }

            navPanel.Exit();
            GameplayScreen.Load();
        }

        public void OnPlayTournamentClick()
        {
            AnalyticsData.SendPlayAnalytics(false, true, FriendBoosterType.None);
            MasterAudio.PlaySoundAndForget("ui_buttonclick", 1.0f);
            LoadingPanel.Instance.ShowLoading("ENTERING TOURNAMENT...");
            // Everything in the callback waits until EnterTournament invokes it: the session
            // count, the recorded data and the scene load.
            TournamentManager.EnterTournament(() =>
            {
                UserDataManager.Instance.LifetimeSession++;
                // Records the session number only in tournament mode with
                // WillTournamentEndRecordData at 0, and ContainsKey keeps the key from being added
                // twice.
                if (TournamentManager.IsTournamentMode && TournamentManager.WillTournamentEndRecordData == 0 && !TournamentManager.tournamentGameEndDatas.ContainsKey("Lifetime_Session_Number"))
                {
                    TournamentManager.tournamentGameEndDatas.Add("Lifetime_Session_Number", UserDataManager.Instance.LifetimeSession.ToString());
                }

                // Works as a one-time flag: at 0 the first-play event is logged with the start
                // data, then it is set to 1 so later entries skip it.
                if (TournamentManager.WillTournamentGameRecordData == 0)
                {
                    NAZARASDK.Analytics.TDLogEvent(ParameterName.First_Play_Tournament_Game.ToString(), TournamentManager.tournamentGameStartDatas);
                    TournamentManager.WillTournamentGameRecordData = 1;
                }

                navPanel.Exit();
                GameplayScreen.Load();

            }, true);
        }

        public void OnBackClick()
        {
            // Repeats the tutorial check so that a UI button press obeys the same rule as Escape.
            if (!TutorialManager.IsTutorialDone) return;

            MasterAudio.PlaySoundAndForget("ui_buttonclick", 1.0f);

            navPanel.Exit();
            backButtonClicked = true;
            MainScreen.Load();
        }
    }
}
