using System;
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class UnlockWorldPanel : Manager<UnlockWorldPanel>
{
    public GameObject holder;
    public Text messageText;
    public Text okText;
    public Image image;
    public Image coinIcon;
    public Image keyImage;
    public Slider progressionBar;
    public Text progressionText;

    public Action onOkClick;
    public Action onCancelClick;

    private bool isExiting = false;
    private Coroutine exitCoroutine;

    void Awake()
    {
        Camera[] cameras = Transform.FindObjectsOfType<Camera>();
        int layerMask = 1 << this.gameObject.layer;
        for (int i = 0, len = cameras.Length; i < len; i++)
        {
            if ((cameras[i].cullingMask & layerMask) > 0)
            {
                GetComponentInChildren<Canvas>().worldCamera = cameras[i];
                break;
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && this.holder.activeSelf)
        {
            Close();
        }

#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.J))
        {
            UserDataManager.Instance.Unlock("skykingdomkey");
        }
#endif
    }



    public void Show(PopupMessage popupMessage, Action _onOkClick = null, Action _onCancelClick = null, Slider progressBar = null, string progressionText = "")
    {
        if (coinIcon != null)
        {
            this.coinIcon.gameObject.SetActive(popupMessage.hasCoinIcon);
        }
        this.onOkClick = _onOkClick;
        this.onCancelClick = _onCancelClick;
        var message = popupMessage.message;

        this.messageText.text = message.ToUpper();
        if (this.onOkClick == null)
        {
            this.okText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            this.okText.transform.parent.gameObject.SetActive(true);
            this.okText.text = popupMessage.okText.HasValue() ? popupMessage.okText : "OK";
        }

        if (this.image != null && popupMessage.imageSprite != null)
        {
            this.image.sprite = popupMessage.imageSprite;
        }


        if (progressBar)
        {
            this.progressionBar.maxValue = progressBar.maxValue;
            this.progressionBar.value = progressBar.value;
            this.progressionText.text = progressionText;
            keyImage.sprite = WorldManager.Instance.KeyImage;
        }

        if (exitCoroutine != null) StopCoroutine(exitCoroutine);
        isExiting = false;
        this.holder.SetActive(true);
        this.GetComponent<Animator>().SetTrigger("TransitionIn");
    }

    public void OnOkClick()
    {
        if (isExiting) return;
        Exit();
        MasterAudio.PlaySoundAndForget("ui_buttonclick", 1.0f);
        if (this.onOkClick != null)
        {
            this.onOkClick();
        }
    }

    public void Close()
    {
        if (isExiting) return;
        Exit();
        MasterAudio.PlaySoundAndForget("ui_buttonclick", 1.0f);
        if (this.onCancelClick != null)
        {
            this.onCancelClick();
        }
    }

    void Exit()
    {
        if (isExiting) return;
        this.GetComponent<Animator>().SetTrigger("TransitionOut");
        exitCoroutine = StartCoroutine(Exiting());
    }

    IEnumerator Exiting()
    {
        isExiting = true;
        yield return new WaitForSeconds(0.25f);
        this.holder.SetActive(false);
        isExiting = false;
    }
}
