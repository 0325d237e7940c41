/*
 * Credits screen that leaves either to gameplay or back to the main menu; both paths play the
 * click sound and call navPanel.Exit before loading.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Abstract;
using DarkTonic.MasterAudio;

namespace UI
{
    public class CreditsScreen : Screen<CreditsScreen>
    {
        public NavigationPanel navPanel;

        public static void Load()
        {
            ScreenManager.Instance.Load("CreditsScene");
        }

        void Update()
        {
            // Unlike the booster screen, this has no tutorial check.
            if (Input.GetKeyDown(KeyCode.Escape) && !GenericPopupManager.Instance.isShown && !ScreenManager.Instance.isTransitioning)
            {
                this.OnBackClick();
            }
        }

        public void OnPlayClick()
        {
            MasterAudio.PlaySoundAndForget("ui_buttonclick", 1.0f);
            navPanel.Exit();
            GameplayScreen.Load();
        }

        public void OnBackClick()
        {
            MasterAudio.PlaySoundAndForget("ui_buttonclick", 1.0f);
            navPanel.Exit();
            MainScreen.Load();
        }
    }
}
