/*
 * Runs the in-game HUD: it turns punch button and mouse presses into player punches, gated by
 * tutorial step until the tutorial is done, and spawns pooled button, coin, health and key
 * particle effects in screen space. It keeps the hearts, score, coin, combo and multiplier
 * displays in step with values other code pushes in, and writes running totals into the shared
 * UserDataManager results. Coroutines take effect objects from PoolManager and return them after
 * each effect's duration, and isScoreMultiplierUpdated links the multiplier's show animation to
 * the combo's end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UI.Abstract;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameplayPanel : MonoBehaviour
{

    [SerializeField] GameObject heartHolder;
    [SerializeField] GameObject heart;
    [SerializeField] Text scoreText;
    [SerializeField] internal Text coinText;
    [SerializeField] Text comboText;
    [SerializeField] Button leftPunchButton;
    [SerializeField] Button rightPunchButton;
    [SerializeField] GameObject comboContainer;
    [SerializeField] GameObject scoreMultiplierContainer;
    [SerializeField] internal GameObject boosterContainer;
    [SerializeField] internal GameObject coinIcon;
    [SerializeField] GameObject heroFaceIcon;
    [SerializeField] Animator comboAnimator;
    [SerializeField] Animator scoreMultiplierAnimator;
    [SerializeField] Animator scoreAnimator;
    [SerializeField] Animator coinAnimator;
    [SerializeField] SkyDragonPanel skyDragonPanel;

    [SerializeField] ButtonHitParticleConfig attackButtonHitParticleConfig;
    [SerializeField] ButtonHitParticleConfig attackButtonTutorialParticleConfig;
    [SerializeField] OrbParticleConfig coinOrbParticleConfig;
    [SerializeField] OrbParticleConfig healthRegenOrbParticleConfig;
    [SerializeField] OrbParticleConfig keyOrbParticleConfig;

    /// <summary>
    /// Pooled tutorial hint effect kept alive on a punch button until the matching tutorial punch
    /// returns it to the pool; at most one is held at a time.
    /// </summary>
    GameObject tutorialButtonParticle;

    /// <summary>
    /// Heart components in display order, rebuilt by InitializeHealth; ReduceHealth and AddHealth
    /// index into it by health value.
    /// </summary>
    private List<Heart> hearts = new List<Heart>();

    /// <summary>
    /// Reads and writes go straight to UserDataManager's gameResult, so this panel keeps no
    /// separate result state.
    /// </summary>
    private GameResultData gameResult
    {
        get { return UserDataManager.Instance.gameResult; }
        set { UserDataManager.Instance.gameResult = value; }
    }

    Coroutine painCoroutine;
    /// <summary>
    /// Set when the multiplier show animation has played, so it plays once per combo run;
    /// UpdateCombo clears it when a combo ends.
    /// </summary>
    bool isScoreMultiplierUpdated = false;

    void Start()
    {
        GetComponent<Animator>().SetTrigger("TransitionIn");
    }

    /// <summary>
    /// The coin text shows the stored total coin count, not the session's coins; both containers
    /// are hidden until a combo or multiplier above 1 shows them again.
    /// </summary>
    public void ResetData()
    {
        gameResult.Reset();
        coinText.text = UserDataManager.Instance.Coin.ToString();
        scoreText.text = string.Empty;
        comboContainer.gameObject.SetActive(false);
        scoreMultiplierContainer.gameObject.SetActive(false);
    }

    public void LeftButtonClick(BaseEventData data)
    {
        LeftPunch();
    }

    public void RightButtonClick(BaseEventData data)
    {
        RightPunch();
    }

    /// <summary>
    /// Left mouse punches left, right punches right, and middle fires the sky dragon power; other
    /// buttons do nothing.
    /// </summary>
    void MouseInput(BaseEventData data)
    {
        PointerEventData pointerData = data as PointerEventData;
        if (pointerData.button == PointerEventData.InputButton.Left)
        {
            LeftPunch();
        }
        else if (pointerData.button == PointerEventData.InputButton.Right)
        {
            RightPunch();
        }
        else if (pointerData.button == PointerEventData.InputButton.Middle)
        {
            skyDragonPanel.ActivateSkyDragonPower();
        }
    }

    /// <summary>
    /// Before the tutorial is done, a left punch is only allowed at step 6 while the enemy is
    /// stopped, or at step 12 once the tutorial idle time has reached zero; step 8 and every other
    /// step ignore it.
    /// </summary>
    private void LeftPunch()
    {
        if (!TutorialManager.IsTutorialDone)
        {
            if (Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 8)
                return;

            // The outer test only narrows to steps 6 and 12; the inner test adds the idle-time
            // condition for step 12, so a step 12 press made while idle time remains does nothing.
            if (Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 6 && Manager<TutorialManager>.Instance.IsStopEnemy ||
                Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 12)
            {
                if (Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 6 && Manager<TutorialManager>.Instance.IsStopEnemy ||
                Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 12 && Screen<TutorialScreen>.Instance.TutorialIdleTime <= 0)
                {
                    // On an accepted tutorial punch, the next button is shown, the current hint
                    // and its button effect are removed, and the tutorial advances half a second
                    // later.
                    Screen<TutorialScreen>.Instance.nextTutorialButton.SetActive(true);
                    Screen<TutorialScreen>.Instance.HideCurrentTutorial(Screen<TutorialScreen>.Instance.CurrentTutorialIndex);
                    Manager<PoolManager>.Instance.ReturnObject(tutorialButtonParticle);
                    PlayerBehaviour.Instance.PlayerControl.LeftPunch();
                    SpawnLeftAttackButtonHitParticle();
                    StartCoroutine(WaitForSuccessfulAttack());
                }
            }
        }
        else
        {
            PlayerBehaviour.Instance.PlayerControl.LeftPunch();
            SpawnLeftAttackButtonHitParticle();
        }
    }

    /// <summary>
    /// Before the tutorial is done, steps 8, 6 and 12 ignore a right punch.
    /// </summary>
    void RightPunch()
    {
        if (!TutorialManager.IsTutorialDone)
        {
            if (Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 8 ||
                Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 6 ||
                Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 12)
                return;

            // At step 10 the punch only lands when a left-range target exists, its Run animator
            // value is 0 or less and the step's hint is visible; this path punches without
            // advancing the tutorial.
            if (Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 10 &&
                PlayerBehaviour.Instance.PlayerControl.LeftRangeProperties.EnemyTargetTransform &&
                PlayerBehaviour.Instance.PlayerControl.LeftRangeProperties.EnemyTargetTransform.GetComponent<EnemyBehaviour>().EnemyAnimator.GetFloat("Run") <= 0 &&
                Screen<TutorialScreen>.Instance.tutorialHolders[Screen<TutorialScreen>.Instance.CurrentTutorialIndex].activeInHierarchy)
            {
                if (Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 10)
                {
                    Screen<TutorialScreen>.Instance.HideCurrentTutorial(Screen<TutorialScreen>.Instance.CurrentTutorialIndex);
                }
                PlayerBehaviour.Instance.PlayerControl.RightPunch();
                SpawnRightAttackButtonHitParticle();
                Manager<PoolManager>.Instance.ReturnObject(tutorialButtonParticle);
            }
            // At step 3, or at any step while the enemy is stopped, the right punch is accepted
            // and the tutorial advances after the delay.
            if (Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 3 ||
                Manager<TutorialManager>.Instance.IsStopEnemy)
            {
                Screen<TutorialScreen>.Instance.nextTutorialButton.SetActive(true);
                Screen<TutorialScreen>.Instance.HideCurrentTutorial(Screen<TutorialScreen>.Instance.CurrentTutorialIndex);
                Manager<PoolManager>.Instance.ReturnObject(tutorialButtonParticle);
                PlayerBehaviour.Instance.PlayerControl.RightPunch();
                SpawnRightAttackButtonHitParticle();
                StartCoroutine(WaitForSuccessfulAttack());
            }
        }
        else
        {
            PlayerBehaviour.Instance.PlayerControl.RightPunch();
            SpawnRightAttackButtonHitParticle();
        }
    }

    /// <summary>
    /// The 0.5 second wait gives the punch time to play before NextTutorial moves on.
    /// </summary>
    private IEnumerator WaitForSuccessfulAttack()
    {
        yield return new WaitForSeconds(0.5f);
        Screen<TutorialScreen>.Instance.NextTutorial();
    }

    void SpawnLeftAttackButtonHitParticle()
    {
        SpawnAttackButtonHitParticle(leftPunchButton.transform.GetChild(0), attackButtonHitParticleConfig.prefab);
    }

    void SpawnRightAttackButtonHitParticle()
    {
        SpawnAttackButtonHitParticle(rightPunchButton.transform.GetChild(0), attackButtonHitParticleConfig.prefab);
    }

    public void SpawnLeftAttackButtonTutorialParticle()
    {
        SpawnAttackButtonHitParticle(leftPunchButton.transform.GetChild(0), attackButtonTutorialParticleConfig.prefab);
    }

    public void SpawnRightAttackButtonTutorialParticle()
    {
        SpawnAttackButtonHitParticle(rightPunchButton.transform.GetChild(0), attackButtonTutorialParticleConfig.prefab);
    }

    /// <summary>
    /// The source is the button's first child, whose world position is projected through the UI
    /// camera; with no prefab configured, nothing is spawned.
    /// </summary>
    void SpawnAttackButtonHitParticle(Transform sourceTransform, GameObject prefab)
    {
        if (prefab == null) return;

        StartCoroutine(SpawningAttackButtonHitParticle(sourceTransform, prefab));
    }

    /// <summary>
    /// The pooled object is placed at the button's screen point, and PlayParticles supplies how
    /// long to wait before returning it.
    /// </summary>
    IEnumerator SpawningAttackButtonHitParticle(Transform sourceTransform, GameObject prefab)
    {
        Vector3 toScreenSpace = Manager<CameraController>.Instance.UICamera.WorldToScreenPoint(sourceTransform.position);
        GameObject go = Manager<PoolManager>.Instance.ReuseObject(prefab, default(Vector3), default(Quaternion));
        float duration = CombatParticleSpawnManager.PlayParticles(go);
        ScreenSpaceManager.Instance.MoveTo(go.transform, toScreenSpace);
        ParticleSystem ps = go.GetComponentInChildren<ParticleSystem>();
        // After the tutorial, or for any prefab other than the tutorial hint, the effect is
        // returned once its duration ends; during the tutorial, the hint prefab stays active
        // instead.
        if (ps != null && TutorialManager.IsTutorialDone)
        {
            yield return new WaitForSeconds(duration);
            Manager<PoolManager>.Instance.ReturnObject(go);
        }
        else if (prefab == attackButtonTutorialParticleConfig.prefab && !TutorialManager.IsTutorialDone)
        {
            // The previous hint goes back to the pool first, so a second hint spawn replaces the
            // first rather than leaving it on screen.
            if (tutorialButtonParticle != null)
            {
                Manager<PoolManager>.Instance.ReturnObject(tutorialButtonParticle);
            }
            tutorialButtonParticle = go;
            tutorialButtonParticle.SetActive(true);
        }
        else
        {
            yield return new WaitForSeconds(duration);
            Manager<PoolManager>.Instance.ReturnObject(go);
        }
        yield return null;
    }

    /// <summary>
    /// Old hearts are only deactivated, not destroyed, so the holder keeps them as inactive
    /// children beside newly made ones.
    /// </summary>
    void ClearHealthHolder()
    {
        for (int i = 0; i < heartHolder.transform.childCount; i++)
        {
            heartHolder.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The loop runs while i is below value, so a fractional value rounds up: 3.5 makes hearts for
    /// i = 0 to 3, which is four hearts.
    /// </summary>
    public void InitializeHealth(float value)
    {
        ClearHealthHolder();
        hearts.Clear();
        for (int i = 0; i < value; i++)
        {
            GameObject heartObject = Instantiate(heart, heartHolder.transform);
            hearts.Add(heartObject.transform.GetChild(0).GetComponent<Heart>());
            heartObject.SetActive(true);
            hearts[i].animator.SetTrigger("TransitionIn");
        }
    }

    /// <summary>
    /// value is the index of the heart being restored, and it must be below the heart count; with 5
    /// hearts, AddHealth(5) does nothing.
    /// </summary>
    public void AddHealth(int value, Transform fromTransformPosition = null)
    {
        if (value < hearts.Count)
        {
            // Without a source transform, the regen effect and orb start from the player.
            if (fromTransformPosition)
            {
                CombatParticleSpawnManager.Instance.Spawn(ParticleGroup.Combat, "healthregen", fromTransformPosition, Quaternion.identity);
                SpawnHealthRegenOrb(fromTransformPosition, hearts[value].transform);
            }
            else
            {
                CombatParticleSpawnManager.Instance.Spawn(ParticleGroup.Combat, "healthregen", PlayerBehaviour.Instance.PlayerControl.PlayerTransform, Quaternion.identity);
                SpawnHealthRegenOrb(PlayerBehaviour.Instance.PlayerControl.PlayerTransform, hearts[value].transform);
            }
            // The regained health value also sets every heart's idle speed; AddHealth(2) gives
            // speed 5 on all hearts.
            CheckHealthForHearts(value);
            Manager<TimeManager>.Instance.DoSlowMotion(0.05f);
            MasterAudio.PlaySoundAndForget("health_regen");
        }
    }

    /// <summary>
    /// Fades out the heart at index value and sets idle speeds from that new health; with 5 hearts,
    /// ReduceHealth(4) hides the fifth and sets speed 3.
    /// </summary>
    public void ReduceHealth(int value)
    {
        hearts[value].animator.SetTrigger("TransitionOut");
        CheckHealthForHearts(value);
    }

    void CheckHealthForHearts(float health)
    {
        for (int i = 0; i < hearts.Count; i++)
        {
            Heart heart = hearts[i].GetComponent<Heart>();
            heart.CheckHealth(health);
        }
    }

    public void UpdateHealth(float normalizedValue)
    {
    }

    /// <summary>
    /// GameManager holds the running score; the result and text are copied from it after each
    /// addition.
    /// </summary>
    public void UpdateScore(int amount)
    {
        scoreAnimator.SetTrigger("EarnScore");
        Manager<GameManager>.Instance.ScoreCounter += amount;
        gameResult.score.amount = Manager<GameManager>.Instance.ScoreCounter;
        scoreText.text = Manager<GameManager>.Instance.ScoreCounter.ToString();
        // Tournament runs do not add to the overall score.
        if (!TournamentManager.IsTournamentMode)
        {
            UserDataManager.Instance.overallResult.score += amount;

            // The overall result is saved and the key check runs only in world 0; the IsUnlocked
            // test grants the key once, then sets the unlocked-world notice flags.
            if (Singleton<WorldManager>.Instance.CurrentWorldID == 0)
            {
                SaveCore.SaveOverallResult(UserDataManager.Instance.overallResult);
                if (UserDataManager.Instance.overallResult.score >= Singleton<WorldManager>.Instance.ScoreNeededToGetKey &&
                    !UserDataManager.Instance.unlockedItems.IsUnlocked("skykingdomkey"))
                {
                    GameNotif.Instance.ShowGameNotifPanel("YOU GOT THE KEY FOR SKY KINGDOM WORLD");
                    UserDataManager.Instance.Unlock("skykingdomkey");
                    Singleton<AchievementManager>.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID");
                    EventsManager.UnlockedWorldNoticeMainScreen = true;
                    EventsManager.UnlockedWorldNotice = true;
                    EventsManager.UnlockedWorldNoticePayout = true;
                }
            }
        }
    }

    public void SpawnCoinOrb(Transform fromTransform, Transform toTransform)
    {
        StartCoroutine(DelaySpawnOrb(fromTransform, toTransform, coinOrbParticleConfig));
    }

    public void SpawnHealthRegenOrb(Transform fromTransform, Transform toTransform)
    {
        StartCoroutine(DelaySpawnOrb(fromTransform, toTransform, healthRegenOrbParticleConfig));
    }

    public void SpawnKeyOrb()
    {
        StartCoroutine(DelaySpawnOrb(PlayerBehaviour.Instance.PlayerControl.PlayerTransform, heroFaceIcon.transform, keyOrbParticleConfig, new Vector3(0, 1.5f, 0)));
    }

    /// <summary>
    /// After the config delay, an orb flies from the source's screen point to the target's screen
    /// point over the config duration, then returns to the pool.
    /// </summary>
    private IEnumerator DelaySpawnOrb(Transform fromTransform, Transform toTransform, OrbParticleConfig orbParticleConfig, Vector3 offset = default(Vector3))
    {
        float delay = orbParticleConfig.delay;
        yield return new WaitForSeconds(delay);
        // The start point comes from the main camera, one unit up and one unit behind the source
        // plus the offset; the key orb's 1.5 offset starts it 2.5 units up.
        Vector3 fromScreenSpace = Manager<CameraController>.Instance.MainCamera.WorldToScreenPoint(fromTransform.position  + Vector3.up - fromTransform.forward + offset);
        Vector3 toScreenSpace = Manager<CameraController>.Instance.UICamera.WorldToScreenPoint(toTransform.position);
        float force = orbParticleConfig.force;
        float duration = orbParticleConfig.duration;

        // Started with the flight duration as its delay, so the end effect appears as the orb
        // reaches the target.
        StartCoroutine(SpawnEndOrb(duration, toTransform, orbParticleConfig));
        GameObject go = Manager<PoolManager>.Instance.ReuseObject(orbParticleConfig.prefab, default(Vector3), default(Quaternion));
        ScreenSpaceManager.Instance.MoveTowards(go.transform, fromScreenSpace, toScreenSpace, force, duration);
        CombatParticleSpawnManager.PlayParticles(go);

        yield return new WaitForSeconds(duration);
        Manager<PoolManager>.Instance.ReturnObject(go);
    }

    /// <summary>
    /// For health regen, hearts up to the player's current health replay TransitionIn, so restored
    /// hearts reappear when the orb lands.
    /// </summary>
    private IEnumerator SpawnEndOrb(float delay, Transform toTransform, OrbParticleConfig orbParticleConfig)
    {
        yield return new WaitForSeconds(delay);
        Vector3 toScreenSpace = Manager<CameraController>.Instance.UICamera.WorldToScreenPoint(toTransform.position);
        GameObject go = Manager<PoolManager>.Instance.ReuseObject(orbParticleConfig.endPrefab, default(Vector3), default(Quaternion));
        ScreenSpaceManager.Instance.MoveTo(go.transform, toScreenSpace);
        float duration = CombatParticleSpawnManager.PlayParticles(go);
        if (orbParticleConfig == healthRegenOrbParticleConfig)
        {
            for (int i = 0; i < PlayerBehaviour.Instance.PlayerHealth; i++)
            {
                hearts[i].animator.SetTrigger("TransitionIn");
            }
        }
        yield return new WaitForSeconds(duration);
        Manager<PoolManager>.Instance.ReturnObject(go);
    }

    /// <summary>
    /// amount adds to both the session coin result and the stored coin total, and the text shows
    /// the stored total; only positive amounts play the collect sound.
    /// </summary>
    public void UpdateCoin(int amount)
    {
        coinAnimator.SetTrigger("CoinEarn");
        gameResult.coin.amount += amount;
        UserDataManager.Instance.Coin += amount;
        coinText.text = UserDataManager.Instance.Coin.ToString();
        if (amount > 0)
        {
            MasterAudio.PlaySoundAndForget("collect_coin");
        }
    }

    /// <summary>
    /// autoEnd marks a drop from a combo above 1; 5 to 0 plays ComboOut and closes the multiplier,
    /// while 1 to 0 changes nothing on screen.
    /// </summary>
    public void UpdateCombo(int amount)
    {
        bool autoEnd = gameResult.combo > amount && gameResult.combo > 1 ;
        gameResult.combo = amount;
        if (gameResult.combo > gameResult.maxCombo)
        {
            gameResult.maxCombo = gameResult.combo;
        }
        // Only combos of 2 or more are displayed, and every such update replays ComboIn, including
        // drops such as 3 to 2.
        if (gameResult.combo > 1)
        {
            if (!comboContainer.gameObject.activeSelf) {
                comboContainer.gameObject.SetActive(true);
            }
            comboAnimator.SetTrigger("ComboIn");
            comboText.text = amount.ToString();
        }
        else if (gameResult.combo == 0 && autoEnd)
        {
            comboAnimator.SetTrigger("ComboOut");
            if (isScoreMultiplierUpdated)
            {
                scoreMultiplierAnimator.SetTrigger("ComboOut");
                isScoreMultiplierUpdated = false;
                scoreText.color = new Color32(255, 255, 255, 255);
            }
        }
    }

    /// <summary>
    /// A multiplier of 1 or less only resets the score text to white; above 1, the text turns
    /// yellow and the container opens.
    /// </summary>
    public void UpdateScoreMultiplier(int amount)
    {
        if (amount <= 1)
        {
            scoreText.color = new Color32(255, 255, 255, 255);
        }
        else
        {
            scoreText.color = new Color32(255, 255, 0, 255);
            if (!scoreMultiplierContainer.gameObject.activeSelf)
            {
                scoreMultiplierContainer.gameObject.SetActive(true);
            }
            if (!isScoreMultiplierUpdated)
            {
                scoreMultiplierAnimator.SetTrigger("ComboIn");
                isScoreMultiplierUpdated = true;
            }
            // The number is written to the container's child named ScoreMultiplierText on every
            // update above 1.
            scoreMultiplierContainer.transform.GetChildTransform("ScoreMultiplierText").GetComponent<Text>().text = amount.ToString();
        }
    }

    void Exit()
    {
        GetComponent<Animator>().SetTrigger("TransitionOut");
    }
}
