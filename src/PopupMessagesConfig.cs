/*
 * Popup texts shown by code (GenericPopupManager.Show(code)). A message may hold tags such as
 * [coins] that the caller replaces. An unknown code answers null, and no popup is shown.
 */
using System;
using UnityEngine;

public class PopupMessagesConfig : ScriptableObject
{
    [Serializable]
    public class PopupMessageConfig
    {
        public string code;
        public PopupMessage popupMessage;
    }

    public PopupMessageConfig[] popupMessages = new PopupMessageConfig[0];

    public PopupMessage GetPopupMessageByCode(string code)
    {
        for (int i = 0, c = popupMessages.Length; i < c; i++)
        {
            if (popupMessages[i].code == code)
            {
                return popupMessages[i].popupMessage;
            }
        }
        Debug.LogError("Missing popup message: " + code);
        return null;
    }
}
