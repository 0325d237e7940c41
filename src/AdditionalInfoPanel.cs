/*
 * Shows a panel listing a tournament's prize tiers, with one row per prize bundle cloned from a
 * template prefab into a scroll content. Opening plays a click sound, shows the panel and fills
 * it, while closing only hides it, so built rows stay in place. The isPrizeGenerated flag limits
 * row building to once per component instance.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
public class AdditionalInfoPanel : Manager<AdditionalInfoPanel>
{
    [SerializeField]
    private GameObject additionalInfoPanel;
    [SerializeField]
    private GameObject prizesPanelDetailsPrefab;
    [SerializeField]
    private Transform additionalInfoScrollContent;
    private bool isPrizeGenerated;
    // Start is called before the first frame update
    protected virtual void Start()
    {
        additionalInfoPanel.SetActive(false);
        isPrizeGenerated = false;
    }
    public void ShowAdditionalInfoPanel()
    {
        MasterAudio.PlaySoundAndForget("ui_buttonclick");

        additionalInfoPanel.gameObject.SetActive(true);

        GeneratePrizes(prizesPanelDetailsPrefab, additionalInfoScrollContent);
    }

    public void Close()
    {
        MasterAudio.PlaySoundAndForget("ui_buttonclick");

        additionalInfoPanel.gameObject.SetActive(false);
    }

    void GeneratePrizes(GameObject detailsPrefab, Transform scrollContent)
    {
        GetMatchDetailsResponse_TournamentDetails details = null;

        if (ATSampleFlowHelper.currentMatch != null)
        {
            details = ATSampleFlowHelper.currentMatch.tournamentDetails;
        }

        // Falls back to the live tournament, converted to the match-details type by a JSON round
        // trip through ToJson and FromJson.
        if (details == null && ATSampleFlowHelper.liveTournament != null)
        {
            details = ATDefinition<GetMatchDetailsResponse_TournamentDetails>.FromJson(ATSampleFlowHelper.liveTournament.ToJson());
        }

        // Returning here leaves isPrizeGenerated false, so a later opening can still build the
        // rows once details exist.
        if (details == null) return;

        if (isPrizeGenerated) return;

        isPrizeGenerated = true;

        detailsPrefab.SetActive(false);

        for (int i = 0; i < details.prizeBundles.Length; i++)
        {
            GetMatchDetailsResponse_PrizeBundle prizeBundle = details.prizeBundles[i];
            GetPrizeDetailsResponse prize = null;
            // prize is overwritten on each pass, so the row shows the details of the bundle's last
            // prize id.
            for (int j = 0; j < prizeBundle.prizeIds.Length; j++)
            {
                prize = Singleton<ATPrizeDepot>.Instance.GetPrizeDetails(prizeBundle.prizeIds[j]);
            }

            GameObject instance = Instantiate(detailsPrefab, scrollContent);
            instance.SetActive(true);

            Text rank = instance.transform.GetChild(0).GetChild(0).GetComponent<Text>();
            Text prizeValue = instance.transform.GetChild(0).GetChild(2).GetComponent<Text>();

            // A bundle with equal rankFrom and rankTo shows one ordinal; a bundle from 2 to 5
            // shows both ordinals joined by " - ".
            rank.text = prizeBundle.rankFrom == prizeBundle.rankTo ?
                prizeBundle.rankFrom.ToOrdinal() : string.Format("{0} - {1}", prizeBundle.rankFrom.ToOrdinal(), prizeBundle.rankTo.ToOrdinal());
            prizeValue.text = prize.title.GetAmount().ToString();
        }
    }
}
