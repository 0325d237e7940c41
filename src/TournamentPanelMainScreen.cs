/*
 * Runs the main-menu tournament panel: it shows the user's coin total, sends the coin button to
 * the shop, and starts a tournament game or opens the tournament list once version validation
 * passes. Playing needs a player name and registration; without them the name-entry panel opens
 * instead. Coin rewards are added to the stored total at once, then coroutines animate orbs and
 * step the displayed total up to the new value. When a rewarded video finishes, its callback only
 * sets a flag, and the next Update grants the coins and shows a popup. Update also advances
 * sessionTime in one-second steps, and that value goes into the menu analytics.
 */
using UnityEngine;
using System.Collections;
using UI;
using UI.Abstract;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine.UI;
using BeltarixUnityWrapper;

public class TournamentPanelMainScreen : TournamentPanel
{
    [SerializeField]
    private Image totalCoinIcon;

    public Text totalCoinText;

    [SerializeField]
    private OrbParticleConfig coinOrbParticleConfig;
    /// <summary>
    /// Finds the scene instance on first access and caches it in the static field; if the scene has
    /// none, this returns null and searches again on every later call.
    /// </summary>
    public static TournamentPanelMainScreen Instance {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<TournamentPanelMainScreen>();
            }
            return instance;
        }
    }

    private float sessionTime;
    private bool isOpenTournamentButtonClicked;
    private static TournamentPanelMainScreen instance;
    protected override void Awake()
    {
        // Cleared on load; PlayTournament sets it to true only after version validation passes.
        TournamentManager.IsTournamentMode = false;

        // coin
        totalCoinText.text = Singleton<UserDataManager>.Instance.Coin.ToString();
        // If the coin text sits under a Button, clicking it leaves the main screen and opens the
        // shop at its coinBundles section.
        var button = totalCoinText.transform.parent.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(() =>
            {
                Screen<MainScreen>.Instance.Exit();
                ShopScreen.Load("coinBundles");
            });
        }

        base.Awake();
    }

    public void PlayTournament()
    {
        MasterAudio.PlaySoundAndForget("ui_buttonclick");
        if (Singleton<ATNetwork>.Instance.credential.PlayerName.HasValue() && Singleton<ATNetwork>.Instance.IsRegistered)
        {
            Screen<LoadingPanel>.Instance.ShowLoading("ENTERING TOURNAMENT...");
            // The loading overlay is already shown before a repeated click returns here; the
            // inherited flag is not reset in this class, so later plays from this instance are
            // ignored.
            if (isPlayButtonClicked)
                return;
            isPlayButtonClicked = true;
            ValidateVersion(() =>
            {
                AnalyticsData.SendFirstMainMenuScreenDataAnalytics("Play_Online");
                AnalyticsData.SendMainMenuDataAnalytics("Play_Online", (int)sessionTime);
                TournamentManager.IsTournamentMode = true;
                AnalyticsData.SendPlayAnalytics(false, true, FriendBoosterType.None);
                MasterAudio.PlaySoundAndForget("ui_buttonclick");
                Screen<LoadingPanel>.Instance.ShowLoading("ENTERING TOURNAMENT...");
                TournamentManager.EnterTournament(() =>
                {
                    Singleton<UserDataManager>.Instance.LifetimeSession += 1;
                    // Stores the lifetime session number only while WillTournamentEndRecordData is
                    // 0, and the key check keeps it from being added twice.
                    if (TournamentManager.IsTournamentMode && TournamentManager.WillTournamentEndRecordData == 0)
                    {
                        if (!TournamentManager.tournamentGameEndDatas.ContainsKey(ParameterName.Lifetime_Session_Number.ToString()))
                            TournamentManager.tournamentGameEndDatas.Add(ParameterName.Lifetime_Session_Number.ToString(), Singleton<UserDataManager>.Instance.LifetimeSession.ToString());
                    }
                    // The first-tournament-game event is sent only while this flag is 0, and then
                    // the flag is set to 1.
                    if (TournamentManager.WillTournamentGameRecordData == 0)
                    {
                        NAZARASDK.Analytics.TDLogEvent(ParameterName.First_Play_Tournament_Game.ToString(), TournamentManager.tournamentGameStartDatas);
                        TournamentManager.WillTournamentGameRecordData = 1;
                    }
                    Screen<MainScreen>.Instance.Exit();
                    GameplayScreen.Load();
                }, true);
            });
        }
        else
        {
            Manager<EnterNamePanel>.Instance.PanelIn();
        }
    }

    public override void ShowOverlayWarning(string overlayText, bool showLoadingImage = false)
    {
        base.ShowOverlayWarning(overlayText, showLoadingImage);
    }

    public void GoToTournamentScene()
    {
        // Entry needs at least two children in the list content, and the flag blocks a second
        // entry while the first is loading.
        if (isOpenTournamentButtonClicked || tournamentListScrollContent.childCount < 2)
        {
            return;
        }
        isOpenTournamentButtonClicked = true;
        Screen<LoadingPanel>.Instance.ShowLoading("ENTERING TOURNAMENT...");
        ValidateVersion(() =>
        {
            Screen<MainScreen>.Instance.Exit();
            TournamentScreen.Load();
        });
    }

    public void HideWindow()
    {
        tournamentListScrollBG.SetActive(false);
    }

    #region Coin Reward
    public void ReceiveCoinReward(int amount)
    {
        // Coin is raised before the animation starts, because SpawningCoinOrbs works out its start
        // total as Coin minus amount; the orbs start from world position zero.
        Singleton<UserDataManager>.Instance.Coin += amount;
        StartCoroutine(SpawningCoinOrbs(amount, Vector3.zero, totalCoinIcon.rectTransform.position, 0f));
    }

    IEnumerator SpawningCoinOrbs(int amount, Vector3 fromPos, Vector3 toPos, float delay = 5f)
    {
        if (amount > 0)
        {
            yield return new WaitForSeconds(delay);
            var fromScreenSpace = (Vector3)RectTransformUtility.WorldToScreenPoint(Singleton<ScreenManager>.Instance.UICamera, fromPos);
            var toScreenSpace = (Vector3)RectTransformUtility.WorldToScreenPoint(Singleton<ScreenManager>.Instance.UICamera, toPos);
            var startTotal = Singleton<UserDataManager>.Instance.Coin - amount;
            var endTotal = Singleton<UserDataManager>.Instance.Coin;
            // Above 10, the orb count grows with the number of digits: 250 gives (int)2.398 = 2,
            // so 20 orbs, and any amount from 11 to 99 gives 10 orbs; 10 or less spawns one orb
            // per coin.
            var spawnCount = amount > 10 ? (int)Mathf.Log10(amount) * 10 : amount;
            for (int i = 0, c = spawnCount; i < c; i++)
            {
                yield return new WaitForSeconds(0.1f);

                var go = Instantiate(coinOrbParticleConfig.prefab);

                var duration = 1f;
                Singleton<ScreenSpaceManager>.Instance.MoveTowards(go.transform, fromScreenSpace, toScreenSpace, 15f, duration);
                Destroy(go, duration);

                // calculate earned
                var earned = (int)Mathf.Lerp(startTotal, endTotal, (float)i / c);
                // Orbs spawn 0.1s apart and each end orb waits the same duration, so the text
                // updates arrive in order and climb steadily.
                StartCoroutine(SpawningEndOrb(duration, toScreenSpace, earned));
            }

            // wait for total text to update
            yield return new WaitForSeconds(1f);
            // Writes the exact total, since the last interpolated value falls short of endTotal.
            totalCoinText.text = Singleton<UserDataManager>.Instance.Coin.ToString();
        }
    }

    IEnumerator SpawningEndOrb(float delay, Vector3 toScreenSpace, int amount)
    {
        yield return new WaitForSeconds(delay);

        // update text
        totalCoinText.text = amount.ToString();

        var go = Instantiate(coinOrbParticleConfig.endPrefab);
        Singleton<ScreenSpaceManager>.Instance.MoveTo(go.transform, toScreenSpace);
        var ps = go.GetComponentInChildren<ParticleSystem>();
        if (ps != null)
        {
            // The end orb's lifetime follows its particle system's duration.
            Destroy(go, ps.duration);
        }
    }
    #endregion

    #region Free Coin
    public void OnFreeCoinButtonClick()
    {
        MasterAudio.PlaySoundAndForget("ui_buttonclick");
        // If no video is available, the click does nothing beyond the sound.
        if (NSDK.Instance.isVideoAvailable())
        {
            NSDK.Instance.ShowVideo(()=> {
                // The callback only sets a flag; the next Update does the reward work.
                isVideoFinished = true;
            });
        }
    }
    #endregion

    #region Ad Network
    private int interval = 1; 
    void Update()
    {
        if (isVideoFinished)
        {
            CheckAd();
            isVideoFinished = false;
        }

        // Each frame in which Time.time has reached sessionTime moves it forward by one interval,
        // so it stays within about one second of the time since start and catches up one step per
        // frame.
        if (Time.time >= sessionTime)
        {
            sessionTime += interval;
        }
    }

    void CheckAd()
    {
        AnalyticsData.SendFirstMainMenuScreenDataAnalytics("Watch_Free_Ad");
        AnalyticsData.SendMainMenuDataAnalytics("Watch_Free_Ad", (int)sessionTime);
        // SpawningCoinOrbs subtracts this amount from Coin to get its start value, so the stored
        // total is expected to include it already.
        var coinAmount = Singleton<UserDataManager>.Instance.EarnCoinByRewardable("adsfreecoinbutton");
        var dict = new Dictionary<string, string>();
        dict.Add("[coins]", coinAmount.ToString());
        Singleton<GenericPopupManager>.Instance.Show("adsfreecoinbutton", null, dict);
        // Orbs fly from the popup's OK text to the coin icon, with no initial delay.
        StartCoroutine(SpawningCoinOrbs(coinAmount, Singleton<GenericPopupManager>.Instance.SimplePopupPanel.okText.transform.position, totalCoinIcon.rectTransform.position, 0f));
    }

    private bool isVideoFinished;
    #endregion
}
