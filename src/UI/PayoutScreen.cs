/*
 * Loads the payout scene through the shared screen manager; Exit has an empty body, so calling it
 * starts no exit transition.
 */
using UnityEngine;
using UI.Abstract;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using BeltarixUnityWrapper;

namespace UI
{
    public class PayoutScreen : UI.Abstract.Screen<PayoutScreen>
    {

        #region Attributes (and Getter, Setter)

        #endregion
        #region Standards Method

        #endregion
        #region Utilities Method
        public static void Load()
        {
            Singleton<ScreenManager>.Instance.Load("PayoutScene");
        }
        #endregion

        public void Exit()
        {

        }
    }

}
