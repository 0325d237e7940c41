/*
 * Drives the home menu: Awake plays the entry animation, leaves tournament mode, shows the stored
 * coin total and wires the coin button to the shop, and Start syncs the current world, shows the
 * new-world notice and queues a delayed custom popup. The static isDirty flag outlives each
 * instance, so an interstitial is attempted only from the second Start onward. Coin rewards run
 * through SpawningCoinOrbs, which flies orbs to the coin icon and steps the shown total up through
 * SpawningEndOrb. Ad callbacks only set isVideoFinished, and Update then calls CheckAd to grant
 * and show the reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.Purchasing;


public class HomePanel : MonoBehaviour
{
    public GameObject newWorldNotice;
    [SerializeField] Image totalCoinIcon;
    public Text totalCoinText;
    [SerializeField] OrbParticleConfig coinOrbParticleConfig;
    /// <summary>
    /// Static, so the value carries over to later HomePanel instances; it is false only until the
    /// first Start has checked it.
    /// </summary>
    public static bool isDirty = false;

    [SerializeField] GameObject permissionPanel;
    [SerializeField] ScrollRect permissionScrollRect;
    [SerializeField] Button permissionOkButton;
    [SerializeField] Button permissionCloseButton;

    /// <summary>
    /// sessionTime rises by interval each frame in which Time.time has reached it, so it counts
    /// roughly whole seconds for analytics. It climbs one step per frame, so if Time.time is
    /// already 30 when the panel loads, it needs about 30 frames to catch up.
    /// </summary>
    int interval = 1;
    float sessionTime = 0f;
    /// <summary>
    /// Set by the ad completion callbacks, then read and cleared in Update.
    /// </summary>
    bool isVideoFinished = false;

    void Awake()
    {
        GetComponent<Animator>().SetTrigger("TransitionIn");
        TournamentManager.IsTournamentMode = false;
        totalCoinText.text = Singleton<UserDataManager>.Instance.Coin.ToString();
        var totalCoinButton = totalCoinText.transform.parent.GetComponent<Button>();

        // Puts the permission text back at its start position before the panel can be shown.
        permissionScrollRect.content.localPosition = Vector3.zero;

        if (totalCoinButton != null)
        {
            totalCoinButton.onClick.AddListener(delegate
            {
                UI.MainScreen.Instance.Exit();
                UI.ShopScreen.Load("coinBundles");
            });
        }
    }

    void Start()
    {
        MasterAudio.PlaySoundAndForget("ui_bheem_land");
        // Skipped on the first Start because isDirty is still false. Later Starts wait five real
        // seconds before trying an interstitial.
        if (isDirty)
        {
            StartCoroutine(ShowingInterstitial());
        }

        // Finds the index of the active world config within the selection config and makes that
        // index the current world.
        Singleton<WorldManager>.Instance.SetCurrentWorld(Singleton<WorldManager>.Instance.WorldSelectionConfig.GetIndexOfSelectedWorld(Singleton<WorldManager>.Instance.ActiveWorldConfig));

        newWorldNotice.SetActive(EventsManager.UnlockedWorldNotice);

        isDirty = true;
        StartCoroutine(CustomizedPopupPanel.Instance.ShowCustomizedPopupWithDelay(4));
    }

    /// <summary>
    /// Waits four real seconds and shows the permission panel only while the "PermissionPopup" pref
    /// is 0. Either button hides the panel and queues the custom popup with a 0.5 delay.
    /// </summary>
    IEnumerator ShowPermissionPopup()
    {
        yield return new WaitForSecondsRealtime(4);
        if (PlayerPrefs.GetInt("PermissionPopup", 0) == 0)
        {
            permissionPanel.SetActive(true);
            permissionOkButton.onClick.AddListener(() =>
            {
                permissionPanel.SetActive(false);
                StartCoroutine(CustomizedPopupPanel.Instance.ShowCustomizedPopupWithDelay(0.5f));
            });
            permissionCloseButton.onClick.AddListener(() =>
            {
                permissionPanel.SetActive(false);
                StartCoroutine(CustomizedPopupPanel.Instance.ShowCustomizedPopupWithDelay(0.5f));
            });
            // The pref is marked as soon as the panel appears, not when it is dismissed, so
            // quitting with the panel open still counts as seen.
            PlayerPrefs.SetInt("PermissionPopup", 1);
        }
    }

    private void OnValueChanged(Vector2 vector2)
    {
        // A ScrollRect's normalized y is 0 at the bottom, so the buttons appear once the text is
        // scrolled to within 10% of its end.
        if (vector2.y < 0.1f)
        {
            permissionOkButton.gameObject.SetActive(true);
            permissionCloseButton.gameObject.SetActive(true);
        }
    }

    IEnumerator ShowingInterstitial()
    {
        yield return new WaitForSecondsRealtime(5);
        if (Singleton<NSDK>.Instance.IsReady())
        {
            Singleton<NSDK>.Instance.ShowInterstitial(null);
        }

        yield return null;
    }

    public void Exit()
    {
        // Turns off UI raycasts so nothing can be clicked during the out transition.
        GetComponentInChildren<GraphicRaycaster>().enabled = false;
        GetComponent<Animator>().SetTrigger("TransitionOut");
    }

    public void GoToTournamentScene()
    {
        LoadingPanel.Instance.ShowLoading("ENTERING TOURNAMENT...");
        UI.MainScreen.Instance.Exit();
        TournamentScreen.Load();
    }

    /// <summary>
    /// This method for granting reward currency
    /// </summary>
    public void ReceiveCoinReward(int amount)
    {
        // The balance is raised first because SpawningCoinOrbs works out the pre-reward total by
        // subtracting amount from the current balance.
        Singleton<UserDataManager>.Instance.Coin += amount;

        StartCoroutine(SpawningCoinOrbs(amount, Vector2.zero, totalCoinIcon.rectTransform.position, 0f));
    }

    /// <summary>
    /// Does nothing for zero or negative amounts. Positions are world space and are turned into
    /// screen points with the UI camera.
    /// </summary>
    IEnumerator SpawningCoinOrbs(int amount, Vector3 fromPos, Vector3 toPos, float delay = 5f)
    {
        if (amount > 0)
        {
            yield return new WaitForSeconds(delay);

            var fromScreenSpace = RectTransformUtility.WorldToScreenPoint(Singleton<ScreenManager>.Instance.UICamera, fromPos);
            var toScreenSpace = RectTransformUtility.WorldToScreenPoint(Singleton<ScreenManager>.Instance.UICamera, toPos);

            var startTotal = Singleton<UserDataManager>.Instance.Coin - amount;
            var endTotal = Singleton<UserDataManager>.Instance.Coin;

            // Up to 10 coins gives one orb per coin. Larger amounts give 10 times the whole part
            // of log10, so 50 gives 10 orbs, 250 gives 20 and 1000 gives 30.
            var spawnCount = amount > 10 ? ((int) Mathf.Log10(amount)) * 10 : amount;

            for (int i = 0; i < spawnCount; i++)
            {
                yield return new WaitForSeconds(0.1f);

                var go = Instantiate(coinOrbParticleConfig.prefab);

                var duration = 1f;

                Singleton<ScreenSpaceManager>.Instance.MoveTowards(go.transform, fromScreenSpace, toScreenSpace, 15, duration);

                Destroy(go, duration);

                // The fraction i/spawnCount never reaches 1, so the shown totals stay below
                // endTotal. With a start of 100, an end of 150 and 10 orbs, they run 100, 105 and
                // so on up to 145.
                var earned = (int) Mathf.Lerp(startTotal, endTotal, (i / (float) spawnCount));

                StartCoroutine(SpawningEndOrb(duration, toScreenSpace, earned));
            }

            yield return new WaitForSeconds(1);
            // Writes the real balance after the last orb has had time to land.
            totalCoinText.text = Singleton<UserDataManager>.Instance.Coin.ToString();
        }
    }

    /// <summary>
    /// Once the flight time has passed, shows this orb's running total and plays the end effect at
    /// the target. The effect object is destroyed only if it holds a ParticleSystem.
    /// </summary>
    IEnumerator SpawningEndOrb(float delay, Vector3 toScreenSpace, int amount)
    {
        yield return new WaitForSeconds(delay);

        totalCoinText.text = amount.ToString();

        var go = Instantiate(coinOrbParticleConfig.endPrefab);

        Singleton<ScreenSpaceManager>.Instance.MoveTo(go.transform, toScreenSpace);

        var ps = go.GetComponentInChildren<ParticleSystem>();

        if (ps != null)
        {
            Destroy(go, ps.duration);
        }
    }

    public void OnFreeCoinButtonClick()
    {
        MasterAudio.PlaySoundAndForget("ui_buttonclick");

        // Tries a rewarded video first and falls back to an interstitial. If neither is available,
        // nothing happens.
        if (Singleton<NSDK>.Instance.isVideoAvailable())
        {
            Singleton<NSDK>.Instance.ShowVideo(() => { isVideoFinished = true; });
        }
        else if (NSDK.instance.IsReady())
        {
            NSDK.instance.ShowInterstitial(() => { isVideoFinished = true; });
        }
    }

    private void Update()
    {
        if (isVideoFinished)
        {
            CheckAd();
            isVideoFinished = false;
        }

        if (Time.time >= sessionTime)
        {
            sessionTime += interval;
        }
    }

    /// <summary>
    /// Sends the analytics events with the session time in whole seconds and grants the reward for
    /// the "adsfreecoinbutton" key. The popup's "[coins]" text is replaced with the amount, and
    /// orbs fly from the popup's OK text to the coin icon.
    /// </summary>
    private void CheckAd()
    {
        AnalyticsData.SendFirstMainMenuScreenDataAnalytics("Watch_Free_Ad");
        AnalyticsData.SendMainMenuDataAnalytics("Watch_Free_Ad", (int)sessionTime);

        var amount = Singleton<UserDataManager>.Instance.EarnCoinByRewardable("adsfreecoinbutton");
      
        var tags = new Dictionary<string, string>();
        tags.Add("[coins]", amount.ToString());

        Singleton<GenericPopupManager>.Instance.Show(
            $"adsfreecoinbutton",
            replaceStrings: tags,
            onOkClick: null
        );

        // SpawningCoinOrbs treats the current balance as already including amount.
        StartCoroutine(SpawningCoinOrbs(amount, Singleton<GenericPopupManager>.Instance.SimplePopupPanel.okText.transform.position, totalCoinIcon.rectTransform.position, 0f));
    }
}
