/*
 * A row for tournament and match data. The AddTournamentRequest load fills editable fields, with
 * dates as raw numbers, and GetTournamentRequestData reads them back into a new request along with
 * the prize bundles it is given. The other loads show service results read-only, with dates
 * formatted as text. Each load runs Prepare first, so fields a source lacks stay hidden. A shown
 * field keeps the edit mode from its most recent Assign call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using ATAdmin;

public class TournamentListContent : PanelContent {

    [Serializable]
    public class TournamentListContentView {
        public InputField attemptsRemainingText;
        public InputField matchIdText;
        public InputField canEnterText;
        public InputField dateEndText;
        public InputField dateStartText;
        public InputField imageUrlText;
        public InputField matchesPerPlayerText;
        public InputField playerAttemptsPerMatchText;
        public InputField playersPerMatchText;
        public InputField subtitleText;
        public InputField titleText;
        public InputField tournamentIdText;
        public InputField descriptionText;
        public InputField hasAccessKeyText;
        public InputField scoreTypeText;
        public InputField winTypeText;
        public InputField lastScoreText;
        public InputField lastScoreDateText;
        public InputField scoreText;
        public InputField scoreDateText;
        public InputField maxMatchesText;
        public Toggle generateAccessKeyToggle;

        public Button selectButton;
        public Button enterButton;
        public Button closeButton;
        public Button scoreButton;
        public Button leaderboardButton;
        public Button addButton;
        public Button addPrizeBundleButton;
        public Button prizeBundleButton;
        public Button prizeAwardedButton;
        public Button generatePrizeBundleButton;
    }

    public TournamentListContentView view;


    #region Custom
    public void Load(AddTournamentRequest data) {
        Prepare();

        // The dates stay as raw numbers rather than going through ToDateString, so they can be
        // edited and parsed back with ToLong.
        AssignInputField(view.dateEndText, data.dateEnd.ToString(), true);
        AssignInputField(view.dateStartText, data.dateStart.ToString(), true);
        AssignInputField(view.maxMatchesText, data.matchesMax.ToString(), true);
        AssignInputField(view.matchesPerPlayerText, data.matchesPerPlayer.ToString(), true);
        AssignInputField(view.playerAttemptsPerMatchText, data.playerAttemptsPerMatch.ToString(), true);
        AssignInputField(view.playersPerMatchText, data.playersPerMatch.ToString(), true);
        AssignInputField(view.subtitleText, data.subtitle, true);
        AssignInputField(view.titleText, data.title, true);
        AssignInputField(view.descriptionText, data.description, true);
        AssignToggle(view.generateAccessKeyToggle, data.generateAccessKey, true);
        AssignInputField(view.scoreTypeText, data.scoreType, true);
        AssignInputField(view.winTypeText, data.winType, true);

        // Limits typing in these fields to integers, which matches the ToLong and ToInt parsing in
        // GetTournamentRequestData.
        view.dateEndText.contentType = InputField.ContentType.IntegerNumber;
        view.dateStartText.contentType = InputField.ContentType.IntegerNumber;
        view.maxMatchesText.contentType = InputField.ContentType.IntegerNumber;
        view.matchesPerPlayerText.contentType = InputField.ContentType.IntegerNumber;
        view.playerAttemptsPerMatchText.contentType = InputField.ContentType.IntegerNumber;
        view.playersPerMatchText.contentType = InputField.ContentType.IntegerNumber;
    }

    /// <summary>
    /// Builds the request from the current field text in constructor order, so maxMatchesText feeds
    /// matchesMax. The prize bundles come from the caller, not from this row.
    /// </summary>
    public AddTournamentRequest GetTournamentRequestData(AddTournament_PrizeBundle[] prizeBundles) {
        return new AddTournamentRequest(
            view.titleText.text, view.descriptionText.text,
            view.dateStartText.text.ToLong(), view.dateEndText.text.ToLong(),
            prizeBundles,
            view.maxMatchesText.text.ToInt(), view.matchesPerPlayerText.text.ToInt(), view.playersPerMatchText.text.ToInt(), view.playerAttemptsPerMatchText.text.ToInt()
        ) { subtitle = view.subtitleText.text, scoreType = view.scoreTypeText.text, winType = view.winTypeText.text, generateAccessKey = view.generateAccessKeyToggle.isOn };
    }

    /// <summary>
    /// Combines match-level values (scores, attempts, match id) with the nested tournamentDetails,
    /// which must not be null. The access key itself, not a flag, goes into the hasAccessKey field.
    /// </summary>
    public void Load(GetMatchDetailsResponse data) {
        Prepare();

        AssignInputField(view.scoreText, data.score.ToString());
		AssignInputField(view.scoreDateText, data.ScoreDate.ToDateString());

        AssignInputField(view.lastScoreText, data.lastScore.ToString());
		AssignInputField(view.lastScoreDateText, data.LastScoreDate.ToDateString());

		AssignInputField(view.attemptsRemainingText, data.attemptsRemaining.ToString());
		AssignInputField(view.hasAccessKeyText, data.tournamentDetails.accessKey);
		AssignInputField(view.canEnterText, data.canEnter.ToString());
		AssignInputField(view.dateEndText, data.tournamentDetails.DateEnd.ToDateString());
		AssignInputField(view.dateStartText, data.tournamentDetails.DateStart.ToDateString());
		AssignInputField(view.imageUrlText, data.tournamentDetails.imageUrl);
		AssignInputField(view.matchIdText, data.matchId);
		AssignInputField(view.playerAttemptsPerMatchText, data.tournamentDetails.playerAttemptsPerMatch.ToString());
		AssignInputField(view.playersPerMatchText, data.tournamentDetails.playersPerMatch.ToString());
		AssignInputField(view.subtitleText, data.tournamentDetails.subtitle);
		AssignInputField(view.titleText, data.tournamentDetails.title);
		AssignInputField(view.tournamentIdText, data.tournamentDetails.tournamentId);
    }

    /// <summary>
    /// Unlike the list loads, this one also shows the description, the key flag, and the score and
    /// win types.
    /// </summary>
    public void Load(GetDeveloperTournamentDetailsResponse data) {
        Prepare();

        AssignInputField(view.canEnterText, data.canEnter.ToString());
        AssignInputField(view.dateEndText, data.DateEnd.ToDateString());
        AssignInputField(view.dateStartText, data.DateStart.ToDateString());
        AssignInputField(view.imageUrlText, data.imageUrl);
        AssignInputField(view.matchesPerPlayerText, data.matchesPerPlayer.ToString());
        AssignInputField(view.playerAttemptsPerMatchText, data.playerAttemptsPerMatch.ToString());
        AssignInputField(view.playersPerMatchText, data.playersPerMatch.ToString());
        AssignInputField(view.subtitleText, data.subtitle);
        AssignInputField(view.titleText, data.title);
        AssignInputField(view.tournamentIdText, data.tournamentId);
        AssignInputField(view.descriptionText, data.description);
        AssignInputField(view.hasAccessKeyText, data.hasKey.ToString());
        AssignInputField(view.scoreTypeText, data.scoreType);
        AssignInputField(view.winTypeText, data.winType);
    }

    /// <summary>
    /// Shows the fields a listed tournament has in common with the other sources; no match id or
    /// attempts are shown.
    /// </summary>
    public void Load(GetTournamentListResponse_Tournament data) {
        Prepare();

        AssignInputField(view.canEnterText, data.canEnter.ToString());
        AssignInputField(view.dateEndText, data.DateEnd.ToDateString());
        AssignInputField(view.dateStartText, data.DateStart.ToDateString());
        AssignInputField(view.imageUrlText, data.imageUrl);
        AssignInputField(view.matchesPerPlayerText, data.matchesPerPlayer.ToString());
        AssignInputField(view.playerAttemptsPerMatchText, data.playerAttemptsPerMatch.ToString());
        AssignInputField(view.playersPerMatchText, data.playersPerMatch.ToString());
        AssignInputField(view.subtitleText, data.subtitle);
        AssignInputField(view.titleText, data.title);
        AssignInputField(view.tournamentIdText, data.tournamentId);
    }

    /// <summary>
    /// Adds the match id and attempts remaining to the usual tournament fields.
    /// </summary>
    public void Load(GetMatchListResponse_Match data) {
        Prepare();

        AssignInputField(view.attemptsRemainingText, data.attemptsRemaining.ToString());
        AssignInputField(view.canEnterText, data.canEnter.ToString());
        AssignInputField(view.dateEndText, data.DateEnd.ToDateString());
        AssignInputField(view.dateStartText, data.DateStart.ToDateString());
        AssignInputField(view.imageUrlText, data.imageUrl);
        AssignInputField(view.matchIdText, data.matchId);
        AssignInputField(view.matchesPerPlayerText, data.matchesPerPlayer.ToString());
        AssignInputField(view.playerAttemptsPerMatchText, data.playerAttemptsPerMatch.ToString());
        AssignInputField(view.playersPerMatchText, data.playersPerMatch.ToString());
        AssignInputField(view.subtitleText, data.subtitle);
        AssignInputField(view.titleText, data.title);
        AssignInputField(view.tournamentIdText, data.tournamentId);
    }
    #endregion
}
