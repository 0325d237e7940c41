/*
 * Controls a popup with a background that opens with a TransitionIn trigger and closes with a
 * TransitionOut trigger, and decides what the main screen shows after a delay.
 * ShowCustomizedPopupWithDelay either offers the tutorial through the generic popup manager, or
 * shows this popup or a new-world key notice, and then grants the one-time starting coins. Update
 * closes the popup on Escape and keeps a rough count of elapsed seconds, which the key notice
 * sends to analytics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class CustomizedPopupPanel : Manager<CustomizedPopupPanel>
{
	public GameObject customizedPopupContainer;
	[SerializeField] private GameObject customizedPopupBG;
	[SerializeField] private Animator customizedPopupAnimator;
    /// <summary>
    /// Static, so it is shared by all instances and keeps its value across scene loads; the delayed
    /// paths show this popup at most once per run.
    /// </summary>
    private static bool isShowedOnce;

	// Session Time Logging
	private float sessionTime = 0f;
	private int interval = 1;
	
	// Use this for initialization
	void Start ()
	{
		Disable();

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			if (!GenericPopupManager.Instance.isShown && !ScreenManager.Instance.isTransitioning)
			{
				HideCustomizedPopup();
			}
		}
        // Advances by interval at most once per frame whenever Time.time reaches it, so
        // sessionTime tracks whole elapsed seconds, e.g. at Time.time 4.2 with sessionTime 4 it
        // becomes 5.
        if (Time.time >= sessionTime)
        {
            sessionTime += interval;
        }
    }

	void Disable()
	{
		customizedPopupBG.SetActive(false);
		customizedPopupContainer.SetActive(false);
	}

	// Show Customized Popup
	public void ShowCustomizedPopup()
	{
		// The check keeps a second call from replaying the sound and the TransitionIn trigger
		// while the popup is already up.
		if(!customizedPopupContainer.activeInHierarchy)
		{
			MasterAudio.PlaySoundAndForget("ui_buttonclick");

			customizedPopupBG.SetActive(true);
			customizedPopupContainer.SetActive(true);
			customizedPopupAnimator.SetTrigger("TransitionIn");
		}
	}

    public IEnumerator ShowCustomizedPopupWithDelay(float delay)
    {
		yield return new WaitForSeconds(delay);
        if (!TutorialManager.IsTutorialDone)
        {
			if (!TutorialManager.IsTutorialDone)
			{
				GenericPopupManager.Instance.Show(new PopupMessage("PLAY TUTORIAL?", "Would you like to learn how to play the game?",
				"SKIP", null, false, "YES"),
					() =>
					{
						AnalyticsData.SendSkipTutorial("Yes");
						TutorialManager.IsTutorialDone = TutorialManager.IsTutorialPayoutDone = true;
                        if (!EventsManager.UnlockedWorldNoticeMainScreen)
                        {
                            if (!isShowedOnce)
                            {
                                ShowCustomizedPopup();
                                isShowedOnce = true;
                            }
                        }
                        else
                        {
                            UnlockNewWorldPopup();
                        }
                    },
					null,
					() => {
						AnalyticsData.SendSkipTutorial("No");
						if (!TutorialManager.IsTutorialPayoutDone)
						{
							AnalyticsData.SetFirstTutorialData();
						}
						UI.MainScreen.Instance.Exit();
						GameplayScreen.Load();
					},
					false,
					true);
			}
        }
        else
        {
            if (!EventsManager.UnlockedWorldNoticeMainScreen)
            {
                if (!isShowedOnce)
                {
                    ShowCustomizedPopup();
                    isShowedOnce = true;
                }
                
            }
            else
            {
                UnlockNewWorldPopup();
            }
        }
		// Runs right after the popups are requested, without waiting for any popup callback; the
		// Coin setter also adds these 200 to lifetime coins.
		if (!SaveCore.IsStartCoinReceived())
		{
			Singleton<UserDataManager>.Instance.Coin += 200;
			UI.MainScreen.Instance.homePanel.totalCoinText.text = Singleton<UserDataManager>.Instance.Coin.ToString();
			SaveCore.StartCoinReceive();
		}
    }
    void UnlockNewWorldPopup()
    {
        // With no key image, nothing is shown and the flag stays set, so this path does not show
        // the customized popup either.
        if (WorldManager.Instance.KeyImage && EventsManager.UnlockedWorldNoticeMainScreen)
        {
            // Play sfx
            MasterAudio.PlaySoundAndForget("ui_buttonclick");

            AnalyticsData.SendMainMenuDataAnalytics("Key Count", (int)sessionTime);
            GenericPopupManager.Instance.Show(new PopupMessage("GOT A KEY!", "You can now unlock a new world!", "OK", WorldManager.Instance.KeyImage, false, "No"),
                      () => {
                          ShowCustomizedPopup();
                      },
                      null,
                      () =>
                      {
                          ShowCustomizedPopup();
                      });
            // Cleared as soon as the notice is requested, so it is not offered again.
            EventsManager.UnlockedWorldNoticeMainScreen = false;
        }
    }
	// Hide Customized Popup
	public void HideCustomizedPopup()
	{
		// Only the TransitionOut trigger is set here; this method does not deactivate the
		// container.
		if(customizedPopupContainer.activeInHierarchy)
		{
			MasterAudio.PlaySoundAndForget("ui_buttonclick");

			customizedPopupAnimator.SetTrigger("TransitionOut");
		}
	}

	public void OpenShop()
	{
		UI.ShopScreen.Load(string.Empty);
		// Play sfx
		MasterAudio.PlaySoundAndForget ("ui_buttonclick");

		customizedPopupAnimator.SetTrigger("TransitionOut");
	}
}
