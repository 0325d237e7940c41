/*
 * Loads the tournament scene after switching TournamentManager into tournament mode. Escape,
 * unless a popup is open or a transition runs, plays the click sound and loads the main menu. Exit
 * triggers the tournament panel's out animation.
 */
using UnityEngine;
using UI.Abstract;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class TournamentScreen : UI.Abstract.Screen<TournamentScreen>
{

    #region Attributes (and Getter, Setter)
    #endregion
    #region Standards Method

    #endregion
    #region Utilities Method
    public static void Load()
    {
        // Set before the load so the new scene starts in tournament mode.
        TournamentManager.IsTournamentMode = true;
        Singleton<ScreenManager>.Instance.Load("TournamentScene");
    }
    #endregion

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<GenericPopupManager>.Instance.isShown && !Singleton<ScreenManager>.Instance.isTransitioning)
        {
            OnBackClick();
        }
    }

    public void OnBackClick()
    {

        MasterAudio.PlaySoundAndForget("ui_buttonclick");
        UI.MainScreen.Load();

    }

    public void Exit()
    {
        UI.Abstract.Screen<TournamentPanel>.Instance.tournamentPanelAnimator.SetTrigger("TransitionOut");
    }
}
