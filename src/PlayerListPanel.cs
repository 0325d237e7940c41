/*
 * Fills a closable panel with one leaderboard row per entry, each row built from a template row
 * that Awake hides. ShowLeaderboards destroys the rows kept in playerListContents by the previous
 * call before adding new ones. The close button runs whichever onClose the latest call stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerListPanel : PanelManager<PlayerListPanel>
{
    public PlayerListPanelView view;
    private List<PlayerListContent> playerListContents = new List<PlayerListContent>();

    //panel events
    private PanelEvent panelEvent = new PanelEvent();

    private void Awake()
    {
        //contents
        view.playerListContent.gameObject.SetActive(false);

        //buttons
        AssignButton(view.closeButton, delegate {
            Hide();
            if (panelEvent.onClose != null)
                panelEvent.onClose();
        });
    }

    public void ShowLeaderboards(GetMatchLeaderboardResponse_LeaderboardItem[] leaderboards, Action onClose = null)
    {
        view.titleText.text = "LEADERBOARDS";

        //set panel events
        panelEvent.onClose = onClose;

        Show();

        //clear
        playerListContents.DestroyAll();
        //for each
        foreach(var leaderboard in leaderboards)
        {
            // An empty array leaves the panel with only its title. Rows are tracked so that the
            // next call can destroy them.
            PlayerListContent lc = InstantiateContent<PlayerListContent>(view.playerListContent.gameObject);
            playerListContents.Add(lc);
            lc.Load(leaderboard);
        }
    }

    [Serializable]
    public class PlayerListPanelView
    {
        public Text titleText;
        public PlayerListContent playerListContent;

        public Button closeButton;
    }
}
