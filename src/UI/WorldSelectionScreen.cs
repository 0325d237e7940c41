/*
 * Loads the world selection scene and returns to the main menu on the back button or on Escape.
 * Escape is ignored while a popup is shown or a scene transition runs. Leaving plays the click
 * sound and runs the navigation panel's exit first.
 */
using UI.Abstract;
using UnityEngine;
using DarkTonic.MasterAudio;
using BeltarixUnityWrapper;

namespace UI
{
    public class WorldSelectionScreen : UI.Abstract.Screen<WorldSelectionScreen>
    {

        #region Attributes (and Getter, Setter)
        public NavigationPanel navPanel;

        #endregion
        #region Standards Method

        #endregion
        #region Utilities Method

        public static void Load()
        {
            Singleton<ScreenManager>.Instance.Load("WorldSelectionScene");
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
            Exit();
            MainScreen.Load();
        }

        public void Exit()
        {
            navPanel.Exit();
        }
    }

}
