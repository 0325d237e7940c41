using UnityEngine;
using UnityEngine.UI;

public class RevivePanel : UI.Abstract.Screen<RevivePanel>
{
    //Target game objects
    public Button reviveButton;
    public Text reviveText;
    public Image reviveImage;

    //Timer variables
    public float totalTimer;
    public float timeRemaining;

    //Private objects
    private bool isShown;
    private System.Action onFailed;
    private int timeDisplayed;

    public void Show(float timer, System.Action onRevive, System.Action _onFailed)
    {
        //Activate main canvas
        GetComponentInChildren<Canvas>(true).gameObject.SetActive(true);

        //Trigger transition in
        GetComponent<Animator>().SetTrigger("TransitionIn");

        //Set the timer
        timeRemaining = totalTimer = timer;

        //True
        isShown = true;

        //Set events
        onFailed = _onFailed;
        reviveButton.onClick.RemoveAllListeners();
        reviveButton.onClick.AddListener(() =>
        {
            Hide();
            onRevive();
        });

        //Update time remaining
        this.onFailed = _onFailed;
        UpdateInfo();
    }

    //Method to update all informations about the caption and the timer
    void UpdateInfo()
    {
        if (timeDisplayed != ((int)timeRemaining + 1))
        {
            timeDisplayed = ((int)timeRemaining + 1);
            reviveText.text = "Revive ( " + timeDisplayed.ToString();
            reviveText.text += timeDisplayed > 1 ? " secs)" : " sec)";
        }

        //Adjust the imag progressrion
        reviveImage.fillAmount = (timeRemaining / totalTimer);
    }

    //Unity3d methodd
    void Update()
    {
        if (isShown)
        {
            if (timeRemaining <= 0.0f)
            {
                Hide();

                if (onFailed != null)
                    onFailed();
            }
            else
            {
                //Reduce timer
                timeRemaining -= Time.unscaledDeltaTime;
                UpdateInfo();
            }
        }
    }

    //Method to hide it all
    void Hide()
    {
        isShown = false;

        GetComponentInChildren<Canvas>(true).gameObject.SetActive(false);
    }
}
