/*
 * Drives one reusable popup that shows a title and, depending on which Show overload ran last, an
 * OK button and an integer or text input field. The button listeners are registered once in Awake
 * and read the shared panelEvent when clicked. Each Show call retargets them by overwriting every
 * callback field, which leaves at most one completion callback set. OK hides the popup and then
 * runs that callback; close hides it and runs onClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InputPopupPanel : PanelManager<InputPopupPanel>
{
    public InputPopupPanelView view;

    //panel events
    private InputPanelEvent panelEvent = new InputPanelEvent();

    /// <summary>
    /// Runs once, so the listeners can't capture Show arguments directly; they look up panelEvent
    /// at click time instead.
    /// </summary>
    private void Awake()
    {
        view.closeButton.onClick.AddListener(delegate {
            Hide();
            if (panelEvent.onClose != null)
                panelEvent.onClose();
        });
        view.okButton.onClick.AddListener(delegate {
            int value = 0;
            // In integer mode, text that int.TryParse rejects (an empty field, a lone "-", or
            // "99999999999", which is beyond int range) makes the click do nothing, and the popup
            // stays open. In the other modes value stays 0 and is not used.
            if (panelEvent.onCompleteInt != null && !int.TryParse(view.inputField.text, out value))
                return;
            Hide();
            if (panelEvent.onComplete != null)
                panelEvent.onComplete();
            if (panelEvent.onCompleteString != null)
                panelEvent.onCompleteString(view.inputField.text);
            if (panelEvent.onCompleteInt != null)
                panelEvent.onCompleteInt(value);
        });
    }

    public void Show(string title, Action onClose = null)
    {
        Show();

        // Every overload sets the visibility of both widgets, because otherwise they keep the
        // state left by the previous call.
        view.inputField.gameObject.SetActive(false);
        view.okButton.gameObject.SetActive(false);

        view.titleText.text = title;

        //set panel events
        panelEvent.onClose = onClose;
        panelEvent.onComplete = null;
        panelEvent.onCompleteString = null;
        panelEvent.onCompleteInt = null;
    }

    public void Show(string title, Action onComplete, Action onClose = null)
    {
        Show();

        view.inputField.gameObject.SetActive(false);
        view.okButton.gameObject.SetActive(true);

        view.titleText.text = title;

        //set panel events
        panelEvent.onClose = onClose;
        panelEvent.onComplete = onComplete;
        panelEvent.onCompleteString = null;
        panelEvent.onCompleteInt = null;
    }

    public void Show(string title, int defaultValue, Action<int> onComplete, Action onClose = null)
    {
        Show();

        view.inputField.gameObject.SetActive(true);
        view.okButton.gameObject.SetActive(true);

        // IntegerNumber limits what can be typed, but the OK handler's TryParse still guards
        // against overflow and empty input.
        view.inputField.contentType = InputField.ContentType.IntegerNumber;

        view.titleText.text = title;
        view.inputField.text = defaultValue.ToString();

        //set panel events
        panelEvent.onClose = onClose;
        panelEvent.onComplete = null;
        panelEvent.onCompleteString = null;
        panelEvent.onCompleteInt = onComplete;
    }

    public void Show(string title, string defaultText, string placeholder, Action<string> onComplete, Action onClose = null)
    {
        Show();

        view.inputField.gameObject.SetActive(true);
        view.okButton.gameObject.SetActive(true);

        view.inputField.contentType = InputField.ContentType.Alphanumeric;

        view.titleText.text = title;
        view.inputField.text = defaultText;
        view.inputField.placeholder.GetComponent<Text>().text = placeholder;

        //set panel events
        panelEvent.onClose = onClose;
        panelEvent.onComplete = null;
        panelEvent.onCompleteInt = null;
        panelEvent.onCompleteString = onComplete;
    }

    [Serializable]
    public class InputPopupPanelView
    {
        public Text titleText;
        public InputField inputField;
        
        public Button closeButton;
        public Button okButton;
    }

    public class InputPanelEvent : PanelEvent
    {
        public Action onComplete;
        public Action<string> onCompleteString;
        public Action<int> onCompleteInt;
    }
}
