/*
 * Drives the in-game pause, resume, exit and game-over flow, and decides when ads are shown.
 * Pausing goes through OnPauseOnly, which opens the pause panel and stops time through
 * TimeManager. Resuming closes the panel and lets ContinuePanel call Unpause when it finishes.
 * While the tutorial is unfinished, Unpause also advances it one step, so resume, retry, exit and
 * revive all move the tutorial on. GameOver counts games in static fields that survive scene
 * loads, may show an ad, then calls Exit after a delay; Exit loads the payout or main screen
 * depending on the score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI.Abstract;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using BeltarixUnityWrapper;

public class GameplayScreen : UI.Abstract.Screen<GameplayScreen>
{
    #region Attributes (and Getter, Setter)
    public GameplayPanel gameplayPanel;
    public OptionsPanel pausePanel;
    public bool isIgnoreAutoPause;
    /// <summary>
    /// Alternates between 0 and 1 across game overs that show an ad: 0 tries a video ad, 1 tries an
    /// interstitial.
    /// </summary>
    private static int swapCounter;
    #endregion
    #region Utilities Method

    public static void Load()
    {
        Singleton<ScreenManager>.Instance.Load("GameScene");

    }
    #endregion
    #region Standards Method
    void Start()
    {
        isIgnoreAutoPause = false;
    }

    void Update()
    {
        // Escape is ignored while a generic popup is up or before the tutorial is done; otherwise
        // it toggles the pause panel.
        if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<GenericPopupManager>.Instance.isShown && TutorialManager.IsTutorialDone)
        {
            // While the continue panel is running, Escape does nothing, so a second pause cannot
            // start during a resume.
            if (Screen<ContinuePanel>.Instance.isShown)
                return;
            if (pausePanel.gameObject.activeInHierarchy)
            {
                OnContinueClick();
            }
            else
            {

                OnPauseWithAds();
            }
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Going to the background opens the pause panel unless isIgnoreAutoPause is set, which the
        // game-over and revive paths do before showing ads or the revive panel.
        if (pauseStatus && !isIgnoreAutoPause)
        {
            OnPauseOnly();
        }
    }

    #endregion
    public void OnPauseWithAds()
    {
        if (Singleton<NSDK>.Instance.IsReady())
        {
            Singleton<NSDK>.Instance.ShowInterstitial();
        }
        OnPauseOnly();
    }

    private void OnPauseOnly()
    {
        // During the tutorial, pausing is allowed only at step 16; the Unity null check lets the
        // pause go ahead when no tutorial screen exists.
        if (TutorialScreen.Instance)
        {
            if (!TutorialManager.IsTutorialDone && TutorialScreen.Instance.CurrentTutorialIndex != 16)
            {
                return;
            }
        }

        Screen<ContinuePanel>.Instance.Reset();
        AnalyticsData.SendPauseDataAnalytics(GameActions.Pause_Loaded.ToString());
        pausePanel.Show();
        Pause();
    }

    public void OnContinueClick()
    {
        pausePanel.Close();
        // Time stays stopped until the continue panel invokes Unpause as its callback.
        Screen<ContinuePanel>.Instance.Show(Unpause);
    }

    public void Pause()
    {
        Manager<TimeManager>.Instance.Pause();
    }

    public void Unpause()
    {
        Manager<TimeManager>.Instance.Unpause();
        // While the tutorial runs, resuming advances it one step, e.g. from the pause step 16 to
        // step 17.
        if (!TutorialManager.IsTutorialDone)
        {
            Screen<TutorialScreen>.Instance.CurrentTutorialIndex++;
            Screen<TutorialScreen>.Instance.ShowTutorial(Screen<TutorialScreen>.Instance.CurrentTutorialIndex);
            Screen<TutorialScreen>.Instance.nextTutorialButton.SetActive(true);
        }
    }

    public void Retry()
    {
        // Time is resumed before the scene reloads; during the tutorial this also advances the
        // step.
        Unpause();
        Manager<CameraController>.Instance.GetComponent<Animator>().SetTrigger("TransitionOut");
        if (!TutorialManager.IsTutorialDone)
        {
            AnalyticsData.SendFirstTutorialAbandonDataAnalytics();
        }
        AnalyticsData.SendPauseDataAnalytics(GameActions.Exit_From_Pause.ToString());
        Load();
    }

    public void Exit()
    {
        // Exiting is blocked at tutorial step 16, the step at which the tutorial allows pausing.
        if (!TutorialManager.IsTutorialDone)
        {
            if (TutorialScreen.Instance.CurrentTutorialIndex == 16)
                return;
        }

        if (pausePanel.gameObject.activeInHierarchy)
        {
            pausePanel.Close();
        }
        Manager<TimeManager>.Instance.isIgnoreInvokeSlow = true;
        Unpause();

        Manager<CameraController>.Instance.GetComponent<Animator>().SetTrigger("TransitionOut");

        if (!TutorialManager.IsTutorialDone)
        {
            AnalyticsData.SendFirstTutorialAbandonDataAnalytics();
        }

        // A positive score goes to the payout screen; a score of zero or below returns to the main
        // menu.
        if (Singleton<UserDataManager>.Instance.gameResult.score.amount > 0)
        {
            UI.PayoutScreen.Load();
        }
        else
        {
            UI.MainScreen.Load();
        }

    }

    public static int GamesPlayed
    {
        get;
        set;
    }

    private static int gamesPlayedForAds = 0;

    /// <summary>
    /// Worked example with both counters at 0: the first game over makes GamesPlayed 1, which is
    /// odd, so no ad is shown. The second makes it 2, copies 2 into gamesPlayedForAds and tries a
    /// video, moving swapCounter from 0 to 1. If no video is available, or the video's second
    /// callback runs, gamesPlayedForAds becomes 2 and the third game over tries an interstitial. If
    /// the first callback runs, it becomes 0 and the third game over shows nothing.
    /// </summary>
    public void GameOver(float delay = 2f, string logMessage = "")
    {
        GamesPlayed++;
        Debug.Log(logMessage);
        if (GamesPlayed > 0)
        {
            if (GamesPlayed % 2 == 0)
            {
                gamesPlayedForAds = GamesPlayed;
            }
        }
        if (gamesPlayedForAds > 0)
        {
            // The only values ever stored are 0, 2 or an even GamesPlayed, so any positive count
            // takes this branch.
            if (gamesPlayedForAds % 2 == 0 || gamesPlayedForAds >= 2)
            {
                // Set before the ad so that an app pause while the ad is up does not open the
                // pause panel; it is not cleared again here.
                isIgnoreAutoPause = true;
                if (swapCounter == 0)
                {
                    if (Singleton<NSDK>.Instance.isVideoAvailable())
                    {
                        Singleton<NSDK>.Instance.ShowVideo(
                            () => { gamesPlayedForAds = 0; },
                            () => { gamesPlayedForAds = 2; }
                            );
                    }
                    else
                    {
                        gamesPlayedForAds = 2;
                    }
                    swapCounter = 1;
                }
                else
                {
                    if (Singleton<NSDK>.Instance.IsReady())
                    {
                        Singleton<NSDK>.Instance.ShowInterstitial(
                            () => { gamesPlayedForAds = 0; },
                            () => { gamesPlayedForAds = 2; }
                            );
                    }
                    else
                    {
                        gamesPlayedForAds = 2;
                    }
                    swapCounter = 0;
                }
            }
        }
        StartCoroutine(DelayedGameOver(delay));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the wait depends on the current Time.timeScale.
    /// </summary>
    IEnumerator DelayedGameOver(float delay)
    {
        yield return new WaitForSeconds(delay);
        Exit();
    }

    #region Revive methods
    /// <summary>
    /// Resumes time and shows the revive panel with the configured timer. The panel's first
    /// callback tries to pay for the revive with an ad, and its second ends the game. A successful
    /// ad calls onOkClick; a failed or missing ad leads to GameOver with a message naming the path.
    /// </summary>
    public void ShowReviveOption(System.Action onOkClick)
    {
        isIgnoreAutoPause = true;
        Manager<TimeManager>.Instance.isIgnoreInvokeSlow = true;
        Unpause();
        Screen<RevivePanel>.Instance.Show(Manager<GameManager>.Instance.GameConfig.reviveTimer, () =>
        {
            // A ready video is preferred; this path returns before the Use_Revive record below is
            // written.
            if (Singleton<NSDK>.Instance.isVideoAvailable())
            {
                Singleton<NSDK>.Instance.ShowVideo(() => { onOkClick(); }, () => { GameOver(2f, "ShowReviveOption:Show Video Fail"); });
                return;
            }
            // Otherwise an interstitial is tried, and the game ends at once if none is ready or
            // ShowInterstitial returns false. The interstitial's first callback then shows a
            // video, whose first callback revives.
            if (!NSDK.instance.IsReady() || !NSDK.instance.ShowInterstitial(() =>
                {
                    Singleton<NSDK>.Instance.ShowVideo(() => { onOkClick(); }, () => { GameOver(2f, "ShowReviveOption:Show Interstitial Fail"); });
                }, () => { GameOver(2f, "ShowReviveOption:Show Interstitial Fail"); }))
            {
                GameOver(2f, "ShowReviveOption:Video And Interstitial Are Not Available");
            }

            // Only the first Use_Revive answer per dictionary is kept. Tournament games write to
            // the tournament dictionary when WillTournamentEndRecordData is 0; all other games
            // write to the first-play dictionary.
            if (TournamentManager.IsTournamentMode && TournamentManager.WillTournamentEndRecordData == 0)
            {
                if (!TournamentManager.tournamentGameEndDatas.ContainsKey(GameActions.Use_Revive.ToString()))
                {
                    TournamentManager.tournamentGameEndDatas.Add(GameActions.Use_Revive.ToString(), GameActions.Yes.ToString());
                }
            }
            else
            {
                if (!AnalyticsData.firstPlayEndDataDictionary.ContainsKey(GameActions.Use_Revive.ToString()))
                {
                    AnalyticsData.firstPlayEndDataDictionary.Add(GameActions.Use_Revive.ToString(), GameActions.Yes.ToString());
                }
            }
        }, () =>
        {
            // Declining ends the game and records No, unless an answer is already stored.
            GameOver(2f, "ShowReviveOption:Revive Fail Click");
            if (TournamentManager.IsTournamentMode && TournamentManager.WillTournamentEndRecordData == 0)
            {
                if (!TournamentManager.tournamentGameEndDatas.ContainsKey(GameActions.Use_Revive.ToString()))
                {
                    TournamentManager.tournamentGameEndDatas.Add(GameActions.Use_Revive.ToString(), GameActions.No.ToString());
                }
            }
            else
            {
                if (!AnalyticsData.firstPlayEndDataDictionary.ContainsKey(GameActions.Use_Revive.ToString()))
                {
                    AnalyticsData.firstPlayEndDataDictionary.Add(GameActions.Use_Revive.ToString(), GameActions.No.ToString());
                }
            }
        });
    }
    #endregion
}
