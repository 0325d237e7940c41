/*
 * Keeps the tutorial and tutorial payout flags in PlayerPrefs as 1 or 0, and finds the
 * Player-tagged controller on Awake.
 */
using UnityEngine;

public class TutorialManager : Manager<TutorialManager> {

    public static bool IsTutorialDone {
        get {
			// Tournament mode always reports the tutorial as done, so level timers and slow motion
			// run whatever the saved flag says.
			return (TournamentManager.IsTournamentMode) ? true :  PlayerPrefs.GetInt("IsTutorialDone", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("IsTutorialDone", value ? 1 : 0);
        }
    }

    public static bool IsTutorialPayoutDone
    {
        get
        {
            return PlayerPrefs.GetInt("IsTutorialPayoutDone", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("IsTutorialPayoutDone", value ? 1 : 0);
        }
    }


    public bool IsStopEnemy
    {
        get;set;
    }



    public PlayerController PlayerControl
    {
        get;set;
    }


    private void Awake()
    {
        // PlayerControl stays null when the scene has no object tagged Player.
        PlayerControl = GameObject.FindGameObjectWithTag("Player") ? GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>() : null;
    }
}
