/*
 * Shows a modal popup from a PopupMessage, with placeholder replacement and OK and cancel buttons
 * that appear only when a callback is given, and sets GenericPopupManager's isShown while open.
 * Closing plays TransitionOut, and a 0.25 second coroutine then hides the object, clears isShown
 * and fires onExitEvent; Escape acts as cancel. isExiting blocks repeat clicks until Show or the
 * exit finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DarkTonic.MasterAudio;

public class GenericPopupPanel : MonoBehaviour
{
    public Text titleText;
    public Text messageText;
    public Text okText;
    public Text cancelText;
    public Image image;
    public Image coinIcon;
    public GameObject shineRay;
    public Action onOkClick;
    public Action onCancelClick;
    public UnityEvent onExitEvent;
    Coroutine exitCoroutine;
    bool isExiting;

    /// <summary>
    /// The canvas uses the first camera whose culling mask includes this object's layer; if none
    /// matches, the canvas camera is left unchanged.
    /// </summary>
    void Awake()
    {
        Camera[] cameras = FindObjectsOfType<Camera>();
        int layerBits = 1 << this.gameObject.layer;
        foreach (Camera c in cameras)
        {
            if ((c.cullingMask & layerBits) > 0)
            {
                GetComponentInChildren<Canvas>().worldCamera = c;
                break;
            }
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.Close();
        }
    }

    public void Show(PopupMessage popupMessage,
                     Action _onOkClick = null,
                     Dictionary<string, string> replaceStrings = null,
                     Action _onCancelClick = null,
                     bool showShine = false)
    {
        Singleton<GenericPopupManager>.Instance.isShown = true;
        if (shineRay != null)
            shineRay.SetActive(showShine);
        if (coinIcon != null)
            coinIcon.gameObject.SetActive(popupMessage.hasCoinIcon);
        onOkClick = _onOkClick;
        onCancelClick = _onCancelClick;
        string titleText = popupMessage.title;
        string messageText = popupMessage.message;
        // Each key is replaced in both title and message in dictionary order, and the title is
        // uppercased after replacement.
        if (replaceStrings != null)
        {
            foreach (var s in replaceStrings)
            {
                titleText = titleText.Replace(s.Key, s.Value);
                messageText = messageText.Replace(s.Key, s.Value);
            }
        }
        this.titleText.text = titleText.ToUpper();
        this.messageText.text = messageText;
        if (onOkClick == null)
        {
            okText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            okText.transform.parent.gameObject.SetActive(true);
            okText.text = popupMessage.okText.HasValue() ? popupMessage.okText : "OK";
        }
        if (cancelText)
        {
            if (onCancelClick == null)
            {
                cancelText.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                cancelText.transform.parent.gameObject.SetActive(true);
                cancelText.text = popupMessage.cancelText.HasValue() ? popupMessage.cancelText : "CANCEL";
            }
        }
        // Without a sprite in the message, the image keeps whatever sprite it last showed.
        if (image != null && popupMessage.imageSprite != null)
        {
            image.sprite = popupMessage.imageSprite;
        }
        // Stopping a pending exit lets Show during the closing animation reopen the popup;
        // otherwise the old coroutine would hide it 0.25 seconds later.
        if (exitCoroutine != null)
            StopCoroutine(exitCoroutine);
        isExiting = false;
        gameObject.SetActive(true);
        GetComponent<Animator>().SetTrigger("TransitionIn");
    }

    /// <summary>
    /// Exit runs first, so isExiting is already set before the callback runs; a callback that calls
    /// Show reopens the popup.
    /// </summary>
    public void OnOkClick()
    {
        if (isExiting) return;
        Exit();
        MasterAudio.PlaySoundAndForget("ui_buttonclick");
        if (onOkClick != null)
        {
            onOkClick();
        }
    }

    /// <summary>
    /// Reached from the cancel button and the Escape key; the cancel callback runs only if one was
    /// given.
    /// </summary>
    public void Close()
    {
        if (isExiting) return;
        Exit();
        MasterAudio.PlaySoundAndForget("ui_buttonclick");
        if (onCancelClick != null)
        {
            onCancelClick();
        }
    }

    void Exit()
    {
        if (isExiting) return;
        GetComponent<Animator>().SetTrigger("TransitionOut");
        exitCoroutine = StartCoroutine(Exiting());
    }

    /// <summary>
    /// isExiting is set before the first yield, so it takes effect as soon as StartCoroutine
    /// returns.
    /// </summary>
    IEnumerator Exiting()
    {
        isExiting = true;
        yield return new WaitForSeconds(0.25f);
        this.gameObject.SetActive(false);
        Singleton<GenericPopupManager>.Instance.isShown = false;
        isExiting = false;
        onExitEvent.Invoke();
    }
}
