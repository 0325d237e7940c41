/*
 * Shows one popup at a time and queues the rest. Three panels (simple, sprite and confirm) are
 * either assigned in the inspector or instantiated from Resources under this object on first
 * access. In the second case, OnPopupExit is added to the panel's exit event so that each exit
 * shows the next queued message. Every Show overload ends in the PopupMessage version, which
 * queues while isShown is true and otherwise chooses a panel. isShown is not changed by the code
 * here, so queuing depends on other code setting it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GenericPopupManager : Singleton<GenericPopupManager>
{
    public GenericPopupPanel simplePopupPanel;
    public GenericPopupPanel simpleSpritePopupPanel;
    public GenericPopupPanel confirmPopupPanel;

    public PopupMessagesConfig popupMessagesConfig;

    /// <summary>
    /// When true, Show stores its arguments in the queue instead of displaying them.
    /// </summary>
    public bool isShown = false;

    /// <summary>
    /// Backing field for PopupMessageQueue, which creates it on first use.
    /// </summary>
    private Queue<PopupMessageParams> popupMessageQueue;

    public GenericPopupPanel SimplePopupPanel
    {
        get
        {
            if (simplePopupPanel == null)
            {
                // The prefab is instantiated as a child of this manager, and the exit listener is
                // added only on this path, not to a panel assigned in the inspector.
                simplePopupPanel = (Instantiate(Resources.Load("Prefabs/SimplePopupPanel"), transform) as GameObject).GetComponent<GenericPopupPanel>();
                simplePopupPanel.onExitEvent.AddListener(OnPopupExit);
            }
            return simplePopupPanel;
        }
    }

    public GenericPopupPanel SimpleSpritePopupPanel
    {
        get
        {
            if (simpleSpritePopupPanel == null)
            {
                simpleSpritePopupPanel = (Instantiate(Resources.Load("Prefabs/SimpleSpritePopupPanel"), transform) as GameObject).GetComponent<GenericPopupPanel>();
                simpleSpritePopupPanel.onExitEvent.AddListener(OnPopupExit);
            }
            return simpleSpritePopupPanel;
        }
    }

    public GenericPopupPanel ConfirmPopupPanel
    {
        get
        {
            if (confirmPopupPanel == null)
            {
                confirmPopupPanel = (Instantiate(Resources.Load("Prefabs/ConfirmPopupPanel"), transform) as GameObject).GetComponent<GenericPopupPanel>();
                confirmPopupPanel.onExitEvent.AddListener(OnPopupExit);
            }
            return confirmPopupPanel;
        }
    }

    public PopupMessagesConfig PopupMessagesConfig
    {
        get
        {
            if (popupMessagesConfig == null)
            {
                popupMessagesConfig = Resources.Load<PopupMessagesConfig>("Data/Configurations/PopupMessagesConfig");
            }
            return popupMessagesConfig;
        }
    }

    private Queue<PopupMessageParams> PopupMessageQueue
    {
        get
        {
            if (popupMessageQueue == null)
            {
                popupMessageQueue = new Queue<PopupMessageParams>();
            }
            return popupMessageQueue;
        }
        set
        {
            popupMessageQueue = value;
        }
    }

    public void OnPopupExit()
    {
        // One message is dequeued per exit; if isShown is still true, Show puts it straight back
        // at the end of the queue.
        if (PopupMessageQueue.Count > 0)
        {
            Show(PopupMessageQueue.Dequeue());
        }
    }

    public void Show(string code, Action onOkClick = null, Dictionary<string, string> replaceStrings = null, Action onCancelClick = null, bool showShine = false)
    {
        // The message is looked up by code, and a null result makes the target overload return
        // without showing anything; this overload has no isConfirm, so it never picks the confirm
        // panel.
        Show(PopupMessagesConfig.GetPopupMessageByCode(code), onOkClick, replaceStrings, onCancelClick, showShine);
    }

    public void Show(PopupMessageParams messageParams)
    {
        // Replays a queued call with all its stored arguments, including isConfirm.
        Show(messageParams.popupMessage, messageParams.onOkClick, messageParams.replaceStrings, messageParams.onCancelClick, messageParams.showShine, messageParams.isConfirm);
    }

    public void Show(PopupMessage popupMessage, Action onOkClick = null, Dictionary<string, string> replaceStrings = null, Action onCancelClick = null, bool showShine = false, bool isConfirm = false)
    {
        if (popupMessage == null)
        {
            return;
        }

        if (isShown)
        {
            // Callbacks and replace strings are stored with the message, so they are used only
            // when it is dequeued later.
            PopupMessageQueue.Enqueue(new PopupMessageParams(popupMessage, onOkClick, replaceStrings, onCancelClick, showShine, isConfirm));
            return;
        }

        if (isConfirm)
        {
            // Each branch checks a field, not its property, so a panel is hidden only if it
            // already exists and is never created just to be hidden. The simple and sprite panels
            // hide each other, while the confirm branch deactivates the confirm panel itself
            // before showing it.
            if (confirmPopupPanel != null)
            {
                ConfirmPopupPanel.gameObject.SetActive(false);
            }
            // showShine is forced to false here and for the simple panel; only the sprite panel
            // receives it.
            ConfirmPopupPanel.Show(popupMessage, onOkClick, replaceStrings, onCancelClick, false);
        }
        else if (popupMessage.imageSprite != null)
        {
            if (simplePopupPanel != null)
            {
                SimplePopupPanel.gameObject.SetActive(false);
            }
            SimpleSpritePopupPanel.Show(popupMessage, onOkClick, replaceStrings, onCancelClick, showShine);
        }
        else
        {
            if (simpleSpritePopupPanel != null)
            {
                SimpleSpritePopupPanel.gameObject.SetActive(false);
            }
            SimplePopupPanel.Show(popupMessage, onOkClick, replaceStrings, onCancelClick, false);
        }
    }

    /// <summary>
    /// Holds the arguments of a deferred Show call until OnPopupExit replays it.
    /// </summary>
    public class PopupMessageParams
    {
        public PopupMessage popupMessage;
        public Action onOkClick;
        public Dictionary<string, string> replaceStrings;
        public Action onCancelClick;
        public bool showShine;
        public bool isConfirm;

        public PopupMessageParams(PopupMessage popupMessage, Action onOkClick = null, Dictionary<string, string> replaceStrings = null, Action onCancelClick = null, bool showShine = false, bool isConfirm = false)
        {
            this.popupMessage = popupMessage;
            this.onOkClick = onOkClick;
            this.replaceStrings = replaceStrings;
            this.onCancelClick = onCancelClick;
            this.showShine = showShine;
            this.isConfirm = isConfirm;
        }
    }
}
