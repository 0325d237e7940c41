/*
 * Runs the first-play tutorial as a series of step objects in tutorialHolders, indexed by
 * currentTutorialIndex. NextTutorial, driven by the next button, hides the current step and
 * usually shows the next; at some steps it also spawns enemies or toggles
 * TutorialManager.IsStopEnemy. Steps 2 and 5 only hide, and Update advances from them once an
 * enemy comes within ENEMY_SHOW_DISTANCE. GameplayScreen also moves the index when resuming from
 * pause. After the last step, EndTutorial saves completion in PlayerPrefs and restores normal
 * play.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Abstract;

public class TutorialScreen : UI.Abstract.Screen<TutorialScreen>
{

    #region Attributes (and Getter, Setter)

    PlayerController playerControl;
    public GameObject tutorialPanel;

    public GameObject nextTutorialButton;

    public GameObject pauseTutorialDetails;

    public GameObject[] tutorialHolders;

    /// <summary>
    /// Shared with GameplayScreen, which reads it to allow pausing at step 16 and increments it on
    /// resume.
    /// </summary>
    int currentTutorialIndex;

    /// <summary>
    /// Seconds left before NextTutorial accepts another press; Update counts it down and stops at
    /// 0.
    /// </summary>
    float tutorialIdleTime;

    /// <summary>
    /// Makes the six-enemy wave at step 12 spawn only once per screen instance.
    /// </summary>
    bool doSummonEnemyOnce;

    /// <summary>
    /// Get or Set the tutorial idle time
    /// </summary>
    public float TutorialIdleTime
    {
        get { return tutorialIdleTime; }
        set { tutorialIdleTime = value; }
    }

    /// <summary>
    /// Get or Set current tutorial index
    /// </summary>
    public int CurrentTutorialIndex
    {
        get
        {
            return currentTutorialIndex;
        }
        set
        {
            currentTutorialIndex = value;
        }
    }
    #endregion
    #region Standards Method

    // Use this for initialization
    void Start()
    {
        playerControl = Manager<TutorialManager>.Instance.PlayerControl;
    }

    #endregion

    #region Utilities Method

    /// <summary>
    /// Start the tutorial ( if it is not finished yet )
    /// </summary>
    public void StartTutorial()
    {
        if (!TutorialManager.IsTutorialDone)
        {
            // A press within 0.7 seconds of starting is ignored.
            tutorialIdleTime = TUTORIAL_IDLE_TIME;

            ShowTutorial(0);

            Manager<TutorialManager>.Instance.IsStopEnemy = true;
            nextTutorialButton.SetActive(true);
        }

        else
        {
            EndTutorial();
        }
    }

    /// <summary>
    /// Show tutorial with given index
    /// </summary>
    /// <param name="tutorialIndex">given index</param>
    public void ShowTutorial(int tutorialIndex)
    {
        // Does not hide other steps, so callers hide the current one first; the index must lie
        // inside tutorialHolders.
        tutorialHolders[tutorialIndex].SetActive(true);
        tutorialPanel.SetActive(true);
    }

    /// <summary>
    /// Hide current tutorial
    /// </summary>
    /// <param name="tutorialIndex">Current tutorial</param>
    public void HideCurrentTutorial(int tutorialIndex)
    {
        tutorialHolders[tutorialIndex].SetActive(false);
    }

    /// <summary>
    /// Set next tutorial
    /// </summary>
    public void NextTutorial()
    {
        // Presses that arrive while the timer runs are dropped, so a quick double tap cannot skip
        // a step.
        if (tutorialIdleTime <= 0f)
        {
            // With N holders, the press at index N-1 ends the tutorial instead of advancing.
            if (currentTutorialIndex + 1 < tutorialHolders.Length)
            {
                tutorialIdleTime = TUTORIAL_IDLE_TIME;

                if (currentTutorialIndex == 1)
                {
                    Manager<TutorialManager>.Instance.IsStopEnemy = true;
                    Manager<EnemySpawnManager>.Instance.RightSpawn(Manager<EnemyManager>.Instance.Speed, 7f);

                    HideCurrentTutorial(currentTutorialIndex);
                    ShowTutorial(++currentTutorialIndex);
                }
                else if (currentTutorialIndex == 2)
                {
                    // Step 2 hides without showing step 3; enemies move again, and Update shows
                    // step 3 when one comes close.
                    Manager<TutorialManager>.Instance.IsStopEnemy = false;
                    HideCurrentTutorial(currentTutorialIndex);
                }
                else if (currentTutorialIndex == 3)
                {
                    Manager<TutorialManager>.Instance.IsStopEnemy = true;
                    Manager<EnemySpawnManager>.Instance.LeftSpawn(Manager<EnemyManager>.Instance.Speed, 7f);

                    HideCurrentTutorial(currentTutorialIndex);
                    ShowTutorial(++currentTutorialIndex);
                }
                else if (currentTutorialIndex == 5)
                {
                    HideCurrentTutorial(currentTutorialIndex);
                    Manager<TutorialManager>.Instance.IsStopEnemy = false;

                }
                else if (currentTutorialIndex == 8)
                {
                    HideCurrentTutorial(currentTutorialIndex);
                    ShowTutorial(++currentTutorialIndex);
                    Manager<EnemySpawnManager>.Instance.LeftSpawn(Manager<EnemyManager>.Instance.Speed, 7f);
                    Manager<TutorialManager>.Instance.IsStopEnemy = true;
                }
                else if (currentTutorialIndex == 9)
                {
                    HideCurrentTutorial(currentTutorialIndex);
                    // Moves to step 10 without showing it, and hides the next button.
                    currentTutorialIndex++;
                    Manager<TutorialManager>.Instance.IsStopEnemy = false;
                    nextTutorialButton.SetActive(false);
                }
                else if (currentTutorialIndex == 11)
                {

                    HideCurrentTutorial(currentTutorialIndex);
                    ShowTutorial(++currentTutorialIndex);
                    nextTutorialButton.SetActive(false);
                    Screen<GameplayScreen>.Instance.gameplayPanel.SpawnLeftAttackButtonTutorialParticle();
                }

                else if (currentTutorialIndex == 12)
                {
                    HideCurrentTutorial(currentTutorialIndex);
                    if (!doSummonEnemyOnce)
                    {
                        Manager<EnemySpawnManager>.Instance.LeftSpawn(Manager<EnemyManager>.Instance.Speed, 6f);
                        Manager<EnemySpawnManager>.Instance.RightSpawn(Manager<EnemyManager>.Instance.Speed, 6f);
                        Manager<EnemySpawnManager>.Instance.LeftSpawn(Manager<EnemyManager>.Instance.Speed, 9f);
                        Manager<EnemySpawnManager>.Instance.RightSpawn(Manager<EnemyManager>.Instance.Speed, 9f);
                        Manager<EnemySpawnManager>.Instance.LeftSpawn(Manager<EnemyManager>.Instance.Speed, 12f);
                        Manager<EnemySpawnManager>.Instance.RightSpawn(Manager<EnemyManager>.Instance.Speed, 12f);
                        doSummonEnemyOnce = true;
                    }
                    ShowTutorial(++currentTutorialIndex);
                    Manager<TutorialManager>.Instance.IsStopEnemy = false;
                }
                else if (currentTutorialIndex == 13)
                {
                    nextTutorialButton.SetActive(false);
                    HideCurrentTutorial(currentTutorialIndex);
                    // Only the coin label shows 50 more coins; the stored coin value is not
                    // changed here.
                    Screen<GameplayScreen>.Instance.gameplayPanel.coinText.text = (Singleton<UserDataManager>.Instance.Coin + 50).ToString();
                    Manager<FriendBoosterManager>.Instance.FullPowerBoosterButtonInteractable();
                    ShowTutorial(++currentTutorialIndex);
                }

                else if (currentTutorialIndex == 16)
                {
                    nextTutorialButton.SetActive(false);
                    HideCurrentTutorial(currentTutorialIndex);
                    // The details are hidden only when their fourth ancestor is active in the
                    // hierarchy.
                    if (pauseTutorialDetails.transform.parent.parent.parent.parent.gameObject.activeInHierarchy)
                    {
                        pauseTutorialDetails.SetActive(false);
                    }
                }

                else
                {
                    HideCurrentTutorial(currentTutorialIndex);
                    ShowTutorial(++currentTutorialIndex);
                }


            }
            else
            {
                EndTutorial();
            }
        }
    }

    /// <summary>
    /// Called when tutorial is end, and set is tutorial done as a true
    /// </summary>
    public void EndTutorial()
    {
        Manager<TutorialManager>.Instance.IsStopEnemy = false;
        // Reading the saved flag back sets the static TutorialManager.IsTutorialDone to true.
        PlayerPrefs.SetInt("IsTutorialDone", 1);
        TutorialManager.IsTutorialDone = PlayerPrefs.GetInt("IsTutorialDone") == 1;

        HideCurrentTutorial(currentTutorialIndex);
        nextTutorialButton.SetActive(false);
        // The gameplay panel receives the health value before it is raised by one.
        Screen<GameplayScreen>.Instance.gameplayPanel.AddHealth(playerControl.PlayerBehaviour.PlayerHealth);
        playerControl.PlayerBehaviour.PlayerHealth++;

        Manager<FriendBoosterManager>.Instance.BoosterButtonInteractable();
    }
    #endregion

    void Update()
    {
        if (currentTutorialIndex == 2 || currentTutorialIndex == 5)
        {
            // At steps 2 and 5, a targeted enemy on either side closer than 3.5 units triggers the
            // next step, but only while enemies are moving. This fires once per step, because it
            // stops the enemies again and increments the index.
            if ((playerControl.RightRangeProperties.EnemyTargetTransform != null && Vector3.Distance(playerControl.PlayerTransform.position, playerControl.RightRangeProperties.EnemyTargetTransform.position) < ENEMY_SHOW_DISTANCE) ||
            (playerControl.LeftRangeProperties.EnemyTargetTransform != null && Vector3.Distance(playerControl.PlayerTransform.position, playerControl.LeftRangeProperties.EnemyTargetTransform.position) < ENEMY_SHOW_DISTANCE))
            {
                if (!Manager<TutorialManager>.Instance.IsStopEnemy)
                {
                    if (playerControl.RightRangeProperties.EnemyTargetTransform != null)
                    {
                        Screen<GameplayScreen>.Instance.gameplayPanel.SpawnRightAttackButtonTutorialParticle();
                    }
                    if (playerControl.LeftRangeProperties.EnemyTargetTransform != null)
                    {
                        Screen<GameplayScreen>.Instance.gameplayPanel.SpawnLeftAttackButtonTutorialParticle();
                    }
                    Manager<TutorialManager>.Instance.IsStopEnemy = true;
                    ShowTutorial(++currentTutorialIndex);
                    nextTutorialButton.SetActive(false);
                }
            }
        }

        if (tutorialIdleTime > 0f)
        {
            // Counts down by frame time and clamps at 0 so that NextTutorial's check of at most
            // zero passes.
            tutorialIdleTime -= Time.deltaTime;

            if (tutorialIdleTime <= 0f)
            {
                tutorialIdleTime = 0f;
            }
        }
    }

    private const float ENEMY_SHOW_DISTANCE = 3.5f;
    private const float TUTORIAL_IDLE_TIME = .7f;

}
