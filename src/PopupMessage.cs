/*
 * Text of one popup: title, message, the labels of its OK and cancel buttons, an optional image
 * and whether a coin icon shows beside the OK label (a price in coins). Popup panels fall back to
 * "OK" and "CANCEL" for empty labels. Messages are built in code or kept by code in
 * PopupMessagesConfig.
 */
using System;
using UnityEngine;

[Serializable]
public class PopupMessage
{
    public string title;
    public string message;
    public string okText;
    public string cancelText;
    public Sprite imageSprite;
    public bool hasCoinIcon;

    public PopupMessage(string title, string message, string okText, Sprite imageSprite = null, bool hasCoinIcon = false, string cancelText = "")
    {
        this.title = title;
        this.message = message;
        this.okText = okText;
        this.imageSprite = imageSprite;
        this.hasCoinIcon = hasCoinIcon;
        this.cancelText = cancelText;
    }
}
