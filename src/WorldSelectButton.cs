/*
 * A single world's tile in the world select list. ChangeState turns on one of four state objects
 * and sets the cost label and title from config; Disabled hides the cost container and blanks both
 * texts. The progression methods fill a slider with the player's progress toward the unlock score.
 * Set the maximum before the value, because the label and the completion particle compare the
 * value against maxValue.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using TALDEVIO;

public class WorldSelectButton : QGMonobehaviour
{
    public GameObject selectableWorld;
    public GameObject activeWorld;
    public GameObject unlockableWorld;
    public GameObject disabledWorld;
    public GameObject costContainer;
    public Slider unlockProgressionBar;
    public Image keyImage;
    public Text titleText;
    public Text costText;
    public Text progressionText;
    public GameObject progressionCompleteParticle;

    public WorldSelectButtonState currentState;

    public SelectWorldConfig config;

    /// <summary>
    /// The state is stored before the visuals change; WorldSelectPanel's click handler reads
    /// currentState to decide what a click does.
    /// </summary>
    public void ChangeState(WorldSelectButtonState newState)
    {
        currentState = newState;

        switch (this.currentState)
        {
            case WorldSelectButtonState.Active:
                EnableSingleWorldState(activeWorld);
                costContainer.SetActive(true);
                costText.text = "ACTIVE";
                titleText.text = config.title.ToUpper();
                break;
            case WorldSelectButtonState.Selectable:
                EnableSingleWorldState(selectableWorld);
                costContainer.SetActive(true);
                costText.text = "SELECT";
                titleText.text = config.title.ToUpper();
                break;
            case WorldSelectButtonState.Unlockable:
                EnableSingleWorldState(unlockableWorld);
                costContainer.SetActive(true);
                costText.text = "UNLOCK";
                titleText.text = config.title.ToUpper();
                break;
            case WorldSelectButtonState.Disabled:
                EnableSingleWorldState(disabledWorld);
                costContainer.SetActive(false);
                costText.text = string.Empty;
                titleText.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Both progression methods do nothing when no slider is assigned.
    /// </summary>
    public void UpdateMaxUnlockProgression(int maxProgression)
    {
        if (this.unlockProgressionBar)
        {
            this.unlockProgressionBar.maxValue = maxProgression;
        }
    }

    /// <summary>
    /// Unity's Slider clamps value to maxValue. For example, with a max of 500 a score of 320 shows
    /// "320 / 500" with the particle off, while 800 is clamped to 500 and shows "KEY OBTAINED" with
    /// the particle on.
    /// </summary>
    public void UpdateUnlockProgression(int progression)
    {
        if (this.unlockProgressionBar)
        {
            this.unlockProgressionBar.value = progression;
            this.progressionText.text = this.unlockProgressionBar.value < this.unlockProgressionBar.maxValue
            ? this.unlockProgressionBar.value + " / " + this.unlockProgressionBar.maxValue :
            "KEY OBTAINED";
            this.progressionCompleteParticle.SetActive(this.unlockProgressionBar.value >= this.unlockProgressionBar.maxValue);

            // The key sprite is taken again from WorldManager on every update.
            this.keyImage.sprite = WorldManager.Instance.KeyImage;
        }
    }

    /// <summary>
    /// Activates the given object and deactivates the other three; the reference checks keep the
    /// given one active when it is one of the four.
    /// </summary>
    private void EnableSingleWorldState(GameObject worldStateImage)
    {
        worldStateImage.SetActive(true);
        if (selectableWorld != worldStateImage)
        {
            selectableWorld.SetActive(false);
        }

        if (activeWorld != worldStateImage)
        {
            activeWorld.SetActive(false);
        }

        if (unlockableWorld != worldStateImage)
        {
            unlockableWorld.SetActive(false);
        }

        if (disabledWorld != worldStateImage)
        {
            disabledWorld.SetActive(false);
        }

    }
}
