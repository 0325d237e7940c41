/*
 * A row for prize data from several sources: awarded match prizes, tournament prize bundles,
 * editable bundles for a new tournament, new prizes and the service's prize list. Each Load calls
 * Prepare, so only the fields it fills are shown. The editable loads pair with GetPrizeBundleData
 * or GetAddPrizeData, which read the fields back into request objects. Prize names are looked up
 * by id in ATPrizeDepot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using ATAdmin;

public class PrizeListContent : PanelContent {

    [Serializable]
    public class PrizeListContentView {
        public InputField prizeIdText;
        public InputField titleText;
        public InputField descriptionText;
        public InputField imageUrlText;
        public InputField prizeInfoText;
        public InputField prizeClaimedText;
        public InputField rankFromText;
        public InputField rankToText;
        public InputField prizesText;
        public InputField prizeIdsText;

        public Button addButton;
		public Button selectButton;
		public Button claimButton;
		public Button removeButton;
		public Button saveAllButton;
        public Button changePrizeButton;
    }

    public PrizeListContentView view;


    #region Custom
    public void Load(GetMatchDetailsResponse_AwardedPrize data) {
        Prepare();

		AssignInputField(view.prizeIdText, data.awardedPrizeId);
		AssignInputField(view.titleText, data.prizeTitle);
        AssignInputField(view.prizeClaimedText, data.status);
    }

    public void Load(GetTournamentListResponse_PrizeBundle data) {
        Prepare();

        AssignInputField(view.titleText, data.title);
        AssignInputField(view.descriptionText, data.description);
        AssignInputField(view.imageUrlText, data.imageUrl);
        AssignInputField(view.rankFromText, data.rankFrom.ToString());
        AssignInputField(view.rankToText, data.rankTo.ToString());

		// prizeIds must not be null, since both the Join and the Length read below need it. Ids
		// are shown comma-joined, for example "a,b".
		AssignInputField(view.prizeIdsText, string.Join(",", data.prizeIds));
		string[] prizesName = new string[data.prizeIds.Length];
		if(prizesName != null) {
			for (int i = 0, length = prizesName.Length; i < length; i++) {
				// Ids that ATPrizeDepot does not know leave a null slot, and Join writes a null as
				// empty. So ids "a,b" with only b known display as ",TitleB".
				var prizeDetail = Singleton<ATPrizeDepot>.Instance.GetPrizeDetails(data.prizeIds[i]);
				if (prizeDetail != null) {
					prizesName[i] = prizeDetail.title;
				}
			}
		}
        AssignInputField(view.prizesText, string.Join(",", prizesName));
    }

    public void Load(AddTournament_PrizeBundle data, bool canEdit = true) {
        Prepare();

        AssignInputField(view.titleText, data.title, canEdit);
        AssignInputField(view.descriptionText, data.description, canEdit);
        AssignInputField(view.rankFromText, data.rankFrom.ToString(), canEdit);
        AssignInputField(view.rankToText, data.rankTo.ToString(), canEdit);

        // The id list stays read-only even when canEdit is true. The content types are set after
        // the text, so typing in the two rank fields is limited to integers.
        AssignInputField(view.prizeIdsText, string.Join(",", data.prizeIds));
        view.rankFromText.contentType = InputField.ContentType.IntegerNumber;
        view.rankToText.contentType = InputField.ContentType.IntegerNumber;

        string[] prizesName = new string[data.prizeIds.Length];
        if(prizesName != null) {
            for(int i = 0, length = prizesName.Length; i < length; i++) {
                var prizeDetail = Singleton<ATPrizeDepot>.Instance.GetPrizeDetails(data.prizeIds[i]);
                if(prizeDetail != null) {
                    prizesName[i] = prizeDetail.title;
                }
            }
        }
        AssignInputField(view.prizesText, string.Join(",", prizesName));
    }

    public AddTournament_PrizeBundle GetPrizeBundleData() {
        // Ranks are parsed with ToInt, and ids are split on commas, which reverses the join done
        // in Load. An empty id field yields one empty id, not an empty array.
        return new AddTournament_PrizeBundle(view.titleText.text, view.descriptionText.text, view.rankFromText.text.ToInt(), view.rankToText.text.ToInt(), view.prizeIdsText.text.Split(','));
    }

    public void Load(AddPrizeListRequest_Prize data) {
        Prepare();

        AssignInputField(view.titleText, data.title, true);
        AssignInputField(view.descriptionText, data.description, true);
        AssignInputField(view.prizeInfoText, data.prizeInfo, true);
    }

    public AddPrizeListRequest_Prize GetAddPrizeData() {
        return new AddPrizeListRequest_Prize(view.titleText.text, view.descriptionText.text, view.prizeInfoText.text, view.imageUrlText.text);
    }

    public void Load(GetPrizeListResponse_Prize data) {
        Prepare();

        AssignInputField(view.prizeIdText, data.prizeId);
        AssignInputField(view.titleText, data.title);
        AssignInputField(view.descriptionText, data.description);
        // The prize's prizeInfoType is shown in the prizeInfo field.
        AssignInputField(view.prizeInfoText, data.prizeInfoType);
    }
    #endregion
}
