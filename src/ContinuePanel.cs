/*
 * Runs a three-second countdown overlay and then calls back. Show stops any running countdown,
 * stores the callback, shows the child canvas and starts StartCountdown. StartCountdown steps the
 * text through 3, 2, 1, 0 on real-time seconds, hides the canvas, invokes the callback and clears
 * isShown half a second later.
 */
using System;
using System.Collections;
using UI.Abstract;
using UnityEngine;
using UnityEngine.UI;


public class ContinuePanel : Screen<ContinuePanel>
{
    #region Fields

    [SerializeField]
    private Text countdownText;

    public bool isShown;

    private Action onComplete;

    #endregion

    #region Functions

    public void Reset()
    {
        StopAllCoroutines();
    }

    public void Show(Action onComplete)
    {
        Reset();

        this.onComplete = onComplete;
        GetComponentInChildren<Canvas>(true).gameObject.SetActive(true);

        countdownText.text = 3.ToString();

        StartCoroutine(StartCountdown());

        isShown = true;
    }

    IEnumerator StartCountdown()
    {
        float duration = 3f;
        float timeRemaining = duration;

        while (timeRemaining > 0)
        {
            countdownText.GetComponent<Animator>().SetTrigger("StartCountdown");
            yield return new WaitForSecondsRealtime(1f);
            timeRemaining--;
            countdownText.text = ((int)timeRemaining).ToString();
        }

        GetComponentInChildren<Canvas>(true).gameObject.SetActive(false);
        onComplete();

        // This wait uses scaled time, so isShown stays true while Time.timeScale is zero.
        yield return new WaitForSeconds(0.5f);
        isShown = false;
    }
    #endregion
}
