/*
 * Fills one tournament row. SetTournamentDetails stores the tournament and writes its title and
 * its start and end times. CheckTournament reads that stored tournament, so it must be called
 * afterwards; it decides whether play and leaderboard are usable and wires click handlers that
 * play the click sound before running the caller's action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DarkTonic.MasterAudio;


public class TournamentDetailsController : MonoBehaviour
{
    #region INSPECTOR

    public Text detailsText;

    public Button playButton;
    public Button prizesButton;
    public Button leaderboardButton;

    #endregion

    private string details;

    /// <summary>
    /// This white tint at alpha 128 of 255 draws the play and leaderboard buttons half transparent
    /// before the tournament starts.
    /// </summary>
    private Color32 inactiveButton = new Color32(255, 255, 255, 128);

    #region PROPERTIES

    public GetTournamentListResponse_Tournament Tournament { get; private set; }

    #endregion

    /// <summary>
    /// Sets the tournament details.
    /// </summary>
    /// <param name="tournament">Tournament.</param>
    public void SetTournamentDetails(GetTournamentListResponse_Tournament tournament)
    {
        Tournament = tournament;
        // The "hh:mm tt" format is 12-hour with a designator; a start at 14:05 shows as 02:05 PM
        // in an English culture. The text is also kept in details.
        detailsText.text = details = string.Format("Tournament Title: {0}\nStart Date: {1}\nEnd Date: {2}", tournament.title, tournament.DateStart.ToString("hh:mm tt, dddd, dd MMMM yyyy"), tournament.DateEnd.ToString("hh:mm tt, dddd, dd MMMM yyyy"));
    }

    /// <summary>
    /// Enables or disables buttons based on whether the tournament has started and hooks up the given actions
    /// </summary>
    /// <param name="playButtonAction">Play button action.</param>
    /// <param name="prizesButtonAction">Prizes button action.</param>
    /// <param name="leaderboardButtonAction">Leaderboard button action.</param>
    public void CheckTournament(UnityAction playButtonAction = null, UnityAction prizesButtonAction = null, UnityAction leaderboardButtonAction = null)
    {
        // The tournament counts as started when the remaining-time string is empty or a single
        // space; any other text means the countdown is still running.
        bool isActive = string.IsNullOrEmpty(Tournament.DateStart.ToTimeRemaining()) || Tournament.DateStart.ToTimeRemaining() == " "; //if tournament has started

        playButton.interactable = isActive;
        leaderboardButton.interactable = isActive;
        if (isActive)
        {
            if (playButtonAction != null)
                playButton.onClick.AddListener(() =>
                {
                    MasterAudio.PlaySoundAndForget("ui_buttonclick");
                    playButtonAction();
                });
            if (leaderboardButtonAction != null)
                leaderboardButton.onClick.AddListener(() =>
                {
                    MasterAudio.PlaySoundAndForget("ui_buttonclick");
                    leaderboardButtonAction();
                });
        }
        else
        {
            // Before the start, play and leaderboard are only tinted and disabled, and no
            // listeners are added to them.
            leaderboardButton.image.color = playButton.image.color = inactiveButton;
        }

        // The prizes button is wired whether or not the tournament has started.
        if (prizesButtonAction != null)
            prizesButton.onClick.AddListener(() =>
           {
               MasterAudio.PlaySoundAndForget("ui_buttonclick");
               prizesButtonAction();
           });
    }
}
