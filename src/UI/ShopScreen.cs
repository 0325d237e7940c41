/*
 * Loads the shop scene after storing an optional target group in a static field, so the value
 * outlives the scene change. The back button runs the navigation panel's exit and loads the main
 * menu.
 */
using UnityEngine;
using UI.Abstract;
using DarkTonic.MasterAudio;
using BeltarixUnityWrapper;

namespace UI
{
    public class ShopScreen : UI.Abstract.Screen<ShopScreen>
    {

        #region Attributes (and Getter, Setter)
        /// <summary>
        /// Empty when Load is called without a group.
        /// </summary>
        public static string targetGroup = string.Empty;
        public NavigationPanel navPanel;
        #endregion
        #region Standards Method

        #endregion
        #region Utilities Method

        public static void Load(string _targetGroup = "")
        {
            targetGroup = _targetGroup;
            Singleton<ScreenManager>.Instance.Load("ShopScene");
        }
        #endregion

        public void OnBackClick()
        {
            Exit();

            MainScreen.Load();
        }

        public void Exit()
        {
            navPanel.Exit();
        }
    }

}
