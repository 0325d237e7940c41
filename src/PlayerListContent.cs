/*
 * A row that shows one match leaderboard entry as read-only text. Load hides everything through
 * Prepare and then reveals and fills the id, current-player flag, name, rank and score fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerListContent : PanelContent {

    [Serializable]
    public class PlayerListContentView {
        public InputField externalPlayerIdText;
        public InputField isCurrentPlayerText;
        public InputField playerNameText;
        public InputField rankText;
        public InputField scoreText;
    }

    public PlayerListContentView view;


    #region Custom
    public void Load(GetMatchLeaderboardResponse_LeaderboardItem data) {
        Prepare();

        AssignInputField(view.externalPlayerIdText, data.externalPlayerId);
        // The flag is written as lowercase text, while bool.ToString would give "True".
        AssignInputField(view.isCurrentPlayerText, data.isCurrentPlayer ? "true" : "false");
        AssignInputField(view.playerNameText, data.playerName);
        AssignInputField(view.rankText, data.rank.ToString());
        AssignInputField(view.scoreText, data.score.ToString());
    }
    #endregion
}
