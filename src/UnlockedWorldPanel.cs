/*
 * Singleton popup that shows a world in its locked or unlocked state. The single-argument Show
 * shows the locked state and clears both callbacks. The overload with callbacks shows the unlocked
 * state and its OK button, then plays a sound and a particle after 0.1 s. OK, Close and Escape all
 * go through Exit, which plays "TransitionOut" and hides holder 0.25 s later, while isExiting
 * blocks further clicks during that window.
 */
using System;
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class UnlockedWorldPanel : Manager<UnlockedWorldPanel>
{
    public GameObject holder;
    public Text messageText;
    public Text okText;
    public Image flashImage;
    public Action onOkClick;
    public Action onCancelClick;
    public GameObject lockedWorldState;
    public GameObject unlockedWorldState;
    public ButtonHitParticleConfig unlockedWorldParticle;

    private bool isExiting = false;
    private Coroutine exitCoroutine;

    /// <summary>
    /// Gives the canvas the first camera whose culling mask contains this object's layer; for
    /// example, layer 5 gives mask 1 &lt;&lt; 5 = 32. If no camera matches, worldCamera is left as
    /// it was.
    /// </summary>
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
    }

    /// <summary>
    /// Locked-state overload: with both callbacks null, OK and Close only run Exit and the sound,
    /// and the OK button's visibility stays as the last Show left it.
    /// </summary>
    public void Show(PopupMessage popupMessage)
    {
        this.onOkClick = null;
        this.onCancelClick = null;
        var message = popupMessage.message;

        this.unlockedWorldState.SetActive(false);
        this.lockedWorldState.SetActive(true);

        this.messageText.text = message.ToUpper();
        // Stopping a pending Exiting keeps its delayed hide from closing a popup that was just
        // reopened; isExiting is reset here because that coroutine no longer will.
        if (exitCoroutine != null) StopCoroutine(exitCoroutine);
        isExiting = false;
        this.holder.SetActive(true);
        this.GetComponent<Animator>().SetTrigger("TransitionIn");
    }

    public void Show(PopupMessage popupMessage, Action _onOkClick = null, Action _onCancelClick = null)
    {
        this.onOkClick = _onOkClick;
        this.onCancelClick = _onCancelClick;
        var message = popupMessage.message;

        this.unlockedWorldState.SetActive(true);
        this.lockedWorldState.SetActive(false);

        this.messageText.text = message.ToUpper();
        // The OK button, the parent of okText, shows only when there is an OK callback; its label
        // falls back to "OK" when okText has no value.
        if (this.onOkClick == null)
        {
            this.okText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            this.okText.transform.parent.gameObject.SetActive(true);
            this.okText.text = popupMessage.okText.HasValue() ? popupMessage.okText : "OK";
        }
        if (exitCoroutine != null) StopCoroutine(exitCoroutine);
        isExiting = false;
        this.holder.SetActive(true);
        this.GetComponent<Animator>().SetTrigger("TransitionIn");

        StartCoroutine(ShowUnlockWorldParticle());
    }

    /// <summary>
    /// After 0.1 s, stops "highscore_count" and plays "highscore". The particle is placed at the
    /// screen point of unlockedWorldState through Camera.main and destroyed after its main
    /// duration; without a ParticleSystem in its children it is not destroyed here.
    /// </summary>
    private IEnumerator ShowUnlockWorldParticle()
    {
        yield return new WaitForSeconds(0.1f);

        MasterAudio.StopAllOfSound("highscore_count");
        MasterAudio.PlaySoundAndForget("highscore", 1.0f);

        GameObject particlePrefab = unlockedWorldParticle.prefab;
        if (particlePrefab != null)
        {
            Vector3 point = RectTransformUtility.WorldToScreenPoint(Camera.main, this.unlockedWorldState.GetComponent<RectTransform>().position);
            GameObject particle = GameObject.Instantiate(particlePrefab);

            ScreenSpaceManager.Instance.MoveTo(particle.transform, point);
            ParticleSystem ps = particle.GetComponentInChildren<ParticleSystem>();
            if (ps != null)
            {
                GameObject.Destroy(particle, ps.main.duration);
            }
        }
    }

    public void OnOkClick()
    {
        // The early return means the callback runs at most once for each showing.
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
        // Stays true for the whole 0.25 s so OK, Close and Exit all return early until holder is
        // hidden.
        isExiting = true;
        yield return new WaitForSeconds(0.25f);
        this.holder.SetActive(false);
        isExiting = false;
    }
}
