/*
 * Shows a full-screen loading overlay with a caption and hides it again. The overlay starts hidden
 * in Awake, and quitting the app while this object exists sends an abandon analytics event.
 */
using DarkTonic.MasterAudio;
using UI.Abstract;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : Screen<LoadingPanel>
{

    [SerializeField] GameObject loadingScreen;
    [SerializeField] Text loadingText;

    void Awake()
    {
        HideLoading();
    }

    void OnApplicationQuit()
    {
        AnalyticsData.SendAbandonLoadingScreen("Superbheemcalsh_screen_abandon");
    }

    public void ShowLoading(string loadingText)
    {
        this.loadingText.text = loadingText.HasValue() ? loadingText.ToUpper() : "LOADING...";

        loadingScreen.SetActive(true);
    }

    public void HideLoading()
    {
        loadingScreen.SetActive(false);
    }
}
