/*
 * Shows the environment and background sprite for a world ID after hiding every environment, and
 * shows the tournament world instead when tournament mode is on. Start applies the current world
 * only if a TransitionPanel instance exists, and that panel gets a background colour for worlds 1
 * and 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Abstract;

public class WorldAppearanceHandler : Manager<WorldAppearanceHandler>
{
    public Image worldBGImage;
    [SerializeField] WorldHandler worldHandler = null;

    [Header("TOURNAMENT ENVIRONMENT"), Space(20f)]
    [SerializeField] GameObject tournamentWorld = null;

    private void Start()
    {
        if (Screen<TransitionPanel>.Instance)
            SetWorldAppearance(Singleton<WorldManager>.Instance.CurrentWorldID);
    }

    public void SetWorldAppearance(int worldID)
    {
        ClearWorldEnvironments();
        // worldID indexes both arrays directly, so it must be a valid index into each; in
        // tournament mode the environment stays hidden.
        if (worldHandler.worldEnvironments.Length > 0)
            worldHandler.worldEnvironments[worldID].SetActive(!TournamentManager.IsTournamentMode);

        // The sprite changes only when both the Image and that world's sprite are assigned.
        if (worldBGImage && worldHandler.worldBGSprites[worldID])
            worldBGImage.sprite = worldHandler.worldBGSprites[worldID];

        // Tournament World.
        if (tournamentWorld)
        {
            tournamentWorld.SetActive(TournamentManager.IsTournamentMode);
        }

        if (Screen<TransitionPanel>.Instance)
        {
            // Any other world ID, including 0, leaves the transition colour unchanged.
            switch (worldID)
            {
                case 1:
                {
                    Screen<TransitionPanel>.Instance.ChangeBGColorTransition(new Color32(47, 67, 83, 255));
                    break;
                }
                case 2:
                {
                    Screen<TransitionPanel>.Instance.ChangeBGColorTransition(new Color32(56, 109, 210, 255));
                    break;
                }
            }
        }
    }

    void ClearWorldEnvironments()
    {
        for (int i = 0; i < worldHandler.worldEnvironments.Length; i++)
        {
            worldHandler.worldEnvironments[i].SetActive(false);
        }
    }

    [System.Serializable]
    class WorldHandler
    {
        public Sprite[] worldBGSprites = null;
        public GameObject[] worldEnvironments = null;
    }
}
