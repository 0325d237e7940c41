/*
 * Lists prizes or prize bundles in one panel whose mode depends on the Load overload called:
 * awarded prizes to claim, bundles to view, bundles to edit, a new bundle or prize to fill in, or
 * a prize list to select from. Every overload retitles the panel, stores onClose for the close
 * button wired in Awake, shows the panel, destroys the previous rows and builds new ones from the
 * template row. It then wires each row's buttons for that mode. GetPrizeBundles reads the current
 * rows back, so saving in edit mode works from the rows built by the last Load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrizeListPanel : PanelManager<PrizeListPanel>
{
    public PrizeListPanelView view;
    /// <summary>
    /// Holds the rows built by the latest Load, in input order; GetPrizeBundles reads them back by
    /// position.
    /// </summary>
    private List<PrizeListContent> prizeListContents = new List<PrizeListContent>();

    //panel events
    private PanelEvent panelEvent = new PanelEvent();

    private void Awake()
    {
        //contents
        view.prizeListContent.gameObject.SetActive(false);

        //buttons
        AssignButton(view.closeButton, delegate {
            Hide();
            if (panelEvent.onClose != null)
                panelEvent.onClose();
        });
    }

    public void Load(GetMatchDetailsResponse_AwardedPrize[] awardedPrizes, Action<GetMatchDetailsResponse_AwardedPrize> onPrizeClaim, Action onClose = null)
    {
        view.titleText.text = "AWARDED PRIZES";

        //set panel events
        panelEvent.onClose = onClose;

        Show();

        //clear
        prizeListContents.DestroyAll();

        //for each
        for (int i = 0; i < awardedPrizes.Length; i++)
        {
            // The loop variable is copied so each claim closure keeps its own position. Capturing
            // i itself would give every button the final value (for example 3 with three prizes)
            // and index past the end of the array.
            int index = i;
            PrizeListContent lc = InstantiateContent<PrizeListContent>(view.prizeListContent.gameObject);
            prizeListContents.Add(lc);
            lc.Load(awardedPrizes[i]);
            // Only rows whose status is exactly "UNCLAIMED" get a claim handler here. Claiming
            // hides the panel before passing that prize on.
            if(awardedPrizes[i].status == "UNCLAIMED")
            {
                AssignButton(lc.view.claimButton, delegate {
                    Hide();
                    onPrizeClaim(awardedPrizes[index]);
                });
            }
        }
    }

    /// <summary>
    /// Read-only view: rows are built with no buttons wired beyond the panel's close button.
    /// </summary>
    public void Load(GetTournamentListResponse_PrizeBundle[] prizeBundles, Action onClose = null)
    {
        view.titleText.text = "PRIZE BUNDLES";

        //set panel events
        panelEvent.onClose = onClose;

        Show();

        //clear
        prizeListContents.DestroyAll();

        //for each
        for (int i = 0; i < prizeBundles.Length; i++)
        {
            PrizeListContent lc = InstantiateContent<PrizeListContent>(view.prizeListContent.gameObject);
            prizeListContents.Add(lc);
            lc.Load(prizeBundles[i]);
        }
    }

    /// <summary>
    /// Builds one entry per row, in row order, from each row's current data; for example, two rows
    /// give a two-element array. Before any Load has run it returns an empty array.
    /// </summary>
    public ATAdmin.AddTournament_PrizeBundle[] GetPrizeBundles()
    {
        ATAdmin.AddTournament_PrizeBundle[] prizeBundles = new ATAdmin.AddTournament_PrizeBundle[prizeListContents.Count];
        for (int i = 0; i < prizeListContents.Count; i++)
        {
            PrizeListContent lc = prizeListContents[i];
            prizeBundles[i] = lc.GetPrizeBundleData();
        }
        return prizeBundles;
    }

    public void Load(ATAdmin.AddTournament_PrizeBundle[] prizeBundles, Action<ATAdmin.AddTournament_PrizeBundle[]> onRemovePrizeBundle, Action<ATAdmin.AddTournament_PrizeBundle[]> onSaveAllChanges = null, Action<int> onChangePrize = null, Action onClose = null)
    {
        view.titleText.text = "EDIT PRIZE BUNDLES";

        //set panel events
        panelEvent.onClose = onClose;

        Show();

        //clear
        prizeListContents.DestroyAll();

        //for each
        for (int i = 0; i < prizeBundles.Length; i++)
        {
            int index = i;
            PrizeListContent lc = InstantiateContent<PrizeListContent>(view.prizeListContent.gameObject);
            prizeListContents.Add(lc);
            lc.Load(prizeBundles[i], true);
            // Remove is wired only when more than one bundle exists, so a lone bundle can't be
            // removed from here. The callback gets the result of RemoveAtIndex on the array passed
            // to this Load, not the rows' current data.
            if (onRemovePrizeBundle != null && prizeBundles.Length > 1)
            {
                AssignButton(lc.view.removeButton, delegate {
                    Hide();
                    onRemovePrizeBundle(prizeBundles.RemoveAtIndex(index));
                });
            }
            if (onChangePrize != null)
            {
                AssignButton(lc.view.changePrizeButton, delegate {
                    // Change prize leaves the panel open and reports the row's index.
                    onChangePrize(index);
                });
            }
            if (onSaveAllChanges != null)
            {
                // Every row's save button does the same thing: it gathers all rows through
                // GetPrizeBundles at click time.
                AssignButton(lc.view.saveAllButton, delegate {
                    Hide();
                    onSaveAllChanges(GetPrizeBundles());
                });
            }
        }
    }

    public void Load(ATAdmin.AddTournament_PrizeBundle prizeBundle, Action<ATAdmin.AddTournament_PrizeBundle> onAddPrizeBundle, Action<int> onChangePrize, Action onClose = null)
    {
        view.titleText.text = "CREATE PRIZE BUNDLE";

        //set panel events
        panelEvent.onClose = onClose;

        Show();

        //clear
        prizeListContents.DestroyAll();

        //set
        PrizeListContent lc = InstantiateContent<PrizeListContent>(view.prizeListContent.gameObject);
        prizeListContents.Add(lc);
        lc.Load(prizeBundle, true);
        if (onAddPrizeBundle != null)
        {
            AssignButton(lc.view.addButton, delegate {
                Hide();
                // The single row's data is read when Add is clicked, not when the panel is loaded.
                onAddPrizeBundle(lc.GetPrizeBundleData());
            });
        }
        if (onChangePrize != null)
        {
            AssignButton(lc.view.changePrizeButton, delegate {
                // With only one row, the index passed is always 0.
                onChangePrize(0);
            });
        }
    }

    public void Load(ATAdmin.AddPrizeListRequest_Prize prize, Action<ATAdmin.AddPrizeListRequest_Prize> onAdd = null, Action onClose = null)
    {
        view.titleText.text = "CREATE PRIZE";

        //set panel events
        panelEvent.onClose = onClose;

        Show();

        //clear
        prizeListContents.DestroyAll();

        //set
        PrizeListContent lc = InstantiateContent<PrizeListContent>(view.prizeListContent.gameObject);
        prizeListContents.Add(lc);
        lc.Load(prize);
        if (onAdd != null)
        {
            AssignButton(lc.view.addButton, delegate {
                Hide();
                // The prize data is taken from the single row at click time.
                onAdd(lc.GetAddPrizeData());
            });
        }
    }

    /// <summary>
    /// Converts each prize-details response to the admin prize type with Clone, then shows the
    /// results through the PRIZE LIST overload. Selecting a row therefore hands back the converted
    /// object.
    /// </summary>
    public void Load(GetPrizeDetailsResponse[] prizeList, Action<ATAdmin.GetPrizeListResponse_Prize> onSelect = null, Action onClose = null)
    {
        var prizeListData = new ATAdmin.GetPrizeListResponse_Prize[prizeList.Length];
        for(int i = 0; i < prizeList.Length; i++)
        {
            prizeListData[i] = prizeList[i].Clone<GetPrizeDetailsResponse, ATAdmin.GetPrizeListResponse_Prize>();
        }
        Load(prizeListData, onSelect, onClose);
    }

    public void Load(ATAdmin.GetPrizeListResponse_Prize[] prizeList, Action<ATAdmin.GetPrizeListResponse_Prize> onSelect = null, Action onClose = null)
    {
        view.titleText.text = "PRIZE LIST";

        //set panel events
        panelEvent.onClose = onClose;

        Show();

        //clear
        prizeListContents.DestroyAll();

        //for each
        for (int i = 0; i < prizeList.Length; i++)
        {
            int index = i;
            PrizeListContent lc = InstantiateContent<PrizeListContent>(view.prizeListContent.gameObject);
            prizeListContents.Add(lc);
            lc.Load(prizeList[i]);
            if (onSelect != null)
            {
                AssignButton(lc.view.selectButton, delegate {
                    // Select keeps the panel open; the handler gets the element from the array
                    // given to this call.
                    onSelect(prizeList[index]);
                });
            }
        }
    }

    [Serializable]
    public class PrizeListPanelView
    {
        public Text titleText;
        public PrizeListContent prizeListContent;

        public Button closeButton;
    }
}
