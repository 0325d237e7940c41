/*
 * Settings panel for both the main menu and gameplay, chosen by whether GameplayScreen.Instance
 * exists. Awake loads the stored music and effects volumes into the matching window's sliders,
 * using 1 when none is stored, and writes slider changes back. Show reactivates the panel and
 * cancels any pending deactivation. Close plays the out transition, and Exiting deactivates the
 * object 0.25 seconds later. Retry, ViewCredits and Exit all close first and then hand off.
 */
using System;
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class OptionsPanel : MonoBehaviour
{
    /// <summary>
    /// Groups one window with its music and effects sliders, so mainMenu and gameMenu can be set up
    /// the same way.
    /// </summary>
    [Serializable]
    public class WindowType
    {
        public GameObject window;
        public Slider musicSlider;
        public Slider soundFxSlider;
    }

    public WindowType mainMenu;
    public WindowType gameMenu;
    public Button exitButton;

    private Coroutine exitCoroutine;
    int interval = 1;
    float sessionTime = 0f;

    void Awake()
    {
        // Only the window for the current context gets values and listeners.
        if (!GameplayScreen.Instance)
        {
            // Values are set before listeners are added, so these first assignments do not write
            // the settings back.
            mainMenu.musicSlider.normalizedValue = PersistentAudioSettings.MusicVolume.HasValue ? PersistentAudioSettings.MusicVolume.Value : 1;
            mainMenu.soundFxSlider.normalizedValue = PersistentAudioSettings.MixerVolume.HasValue ? PersistentAudioSettings.MixerVolume.Value : 1;

            mainMenu.musicSlider.onValueChanged.AddListener(delegate (float normalizedValue)
            {
                PersistentAudioSettings.MusicVolume = normalizedValue;
            });

            mainMenu.soundFxSlider.onValueChanged.AddListener(delegate (float normalizedValue)
            {
                PersistentAudioSettings.MixerVolume = normalizedValue;
            });
        }
        else
        {
            gameMenu.musicSlider.normalizedValue = PersistentAudioSettings.MusicVolume.HasValue ? PersistentAudioSettings.MusicVolume.Value : 1;
            gameMenu.soundFxSlider.normalizedValue = PersistentAudioSettings.MixerVolume.HasValue ? PersistentAudioSettings.MixerVolume.Value : 1;

            gameMenu.musicSlider.onValueChanged.AddListener(delegate (float normalizedValue)
            {
                PersistentAudioSettings.MusicVolume = normalizedValue;
            });

            gameMenu.soundFxSlider.onValueChanged.AddListener(delegate (float normalizedValue)
            {
                PersistentAudioSettings.MixerVolume = normalizedValue;
            });
        }
    }

    void Update()
    {
        // Escape closes the panel only outside gameplay and only when no generic popup is shown.
        if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<GenericPopupManager>.Instance.isShown && GameplayScreen.Instance == null)
        {
            Close();
        }

        if (Time.time >= sessionTime)
        {
            sessionTime += interval;
        }
    }

    public void Show()
    {
        // Stops a pending Exiting so that a quick reopen is not deactivated 0.25 seconds later.
        if (exitCoroutine != null)
            StopCoroutine(exitCoroutine);

        MasterAudio.PlaySoundAndForget("ui_buttonclick");

        if (!GameplayScreen.Instance)
        {
            AnalyticsData.SendFirstMainMenuScreenDataAnalytics("Settings");
        }
      
        AnalyticsData.SendMainMenuDataAnalytics("Settings", (int)sessionTime);

        gameObject.SetActive(true);
        GetComponent<Animator>().SetTrigger("TransitionIn");

        // When gameMenu.window is assigned, only that window is toggled: on in gameplay and off
        // otherwise. mainMenu.window is changed only when gameMenu.window is not assigned.
        if (gameMenu.window)
            gameMenu.window.SetActive(GameplayScreen.Instance);
        else
            mainMenu.window.SetActive(!GameplayScreen.Instance);

        if (!TutorialManager.IsTutorialDone)
        {
            TutorialScreen.Instance.NextTutorial();
            TutorialScreen.Instance.TutorialIdleTime = -0.1f;
            TutorialScreen.Instance.pauseTutorialDetails.SetActive(true);
        }
    }

    public void Close()
    {
        MasterAudio.PlaySoundAndForget("ui_buttonclick");

        GetComponent<Animator>().SetTrigger("TransitionOut");
        // The handle is kept so Show can cancel this deactivation.
        exitCoroutine = StartCoroutine(Exiting());
    }

    IEnumerator Exiting()
    {
        yield return new WaitForSeconds(0.25f);

        gameObject.SetActive(false);
    }

    public void Retry()
    {
        Close();

        if (GameplayScreen.Instance)
        {
            GameplayScreen.Instance.Retry();
        }
    }

    public void ViewCredits()
    {
        Close();
        UI.MainScreen.Instance.OnCreditsScreenClick();
    }

    public void Exit()
    {
        // During an unfinished tutorial at step 16, Exit does nothing.
        if (!TutorialManager.IsTutorialDone && TutorialScreen.Instance.CurrentTutorialIndex == 16)
        {
            return;
        }

        MasterAudio.PlaySoundAndForget("ui_buttonclick");
        Close();

        if (GameplayScreen.Instance)
        {
            // The game is counted as played before gameplay is exited.
            GameplayScreen.GamesPlayed++;
            GameplayScreen.Instance.Exit();
        }
    }
}
