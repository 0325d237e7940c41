/*
 * Turns left and right punch input into dashes onto the nearest enemy on that side. While an
 * attack, hurt, miss, jump or land is in progress, input is queued and later replayed from
 * animation callbacks. Each frame, Update rescans the enemies to keep one target per side within
 * range, sizes the range indicators, and runs the cooldown and stun timers stored on
 * PlayerBehaviour. A hit moves the player to the enemy over 0.2 seconds and then applies damage,
 * combo, score and sky-dragon power, while a swing with no target can count as a miss that resets
 * the combo. Update and OnDisable depend on what Initialize resolves, so Initialize must run
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DarkTonic.MasterAudio;
using UI.Abstract;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    #region Properties

    [SerializeField] GameObject leftRangeFists;
    [SerializeField] GameObject rightRangeFists;   
    [SerializeField] internal GameObject shieldParticle;
    [SerializeField] CameraShakeManager.ShakeProperties playerHitShakeProperties;

    private PlayerBehaviour playerBehaviour;
        
    internal Transform PlayerTransform { get; private set; }
    /// <summary>
    /// Holds buffered punch directions; CheckQueue fills it, and completion and recovery callbacks
    /// take one entry at a time.
    /// </summary>
    private Queue<PlayerBehaviour.CharacterDirection> directionQueue;
    private int defaultDamagePerHit = 1;
    
    private bool isAttacking;
    /// <summary>
    /// This is the chance (0.05, that is 5%) that a killing blow triggers slow motion, compared
    /// against Random.value.
    /// </summary>
    float slowMotionChance = 0.05f;

    /// <summary>
    /// Holds the targeting state for one side: Range is the current reach along x, Reach is the
    /// world x where that range ends, and EnemyTargetTransform is the chosen enemy or null.
    /// </summary>
    [System.Serializable]
    internal class PlayerRangeProperties
    {
        internal Transform EnemyTargetTransform { get; set; }
        internal RectTransform RangeIndicator { get; set; }

        internal float Range { get; set; }
        internal float Reach { get; set; }
    }

    internal PlayerRangeProperties LeftRangeProperties { get; private set; }
    internal PlayerRangeProperties RightRangeProperties { get; private set; }

    internal PlayerBehaviour PlayerBehaviour => playerBehaviour;

    internal float PlayerRange { get; private set; }

    internal bool HasLanded { get; set; }

    #endregion

    #region Unity Functions

    void Awake()
    {
        PlayerTransform = transform;
        playerBehaviour = GetComponent<PlayerBehaviour> ();

        LeftRangeProperties = new PlayerRangeProperties ();
        RightRangeProperties = new PlayerRangeProperties ();

        // The indicators are found by hierarchy index: child 1 holds the left (0) and right (1)
        // parents, each with the RectTransform as its first child, so reordering the children
        // breaks this lookup.
        LeftRangeProperties.RangeIndicator =
            PlayerTransform.GetChild (1).GetChild (0).GetChild (0).GetComponent<RectTransform>();
        RightRangeProperties.RangeIndicator =
            PlayerTransform.GetChild (1).GetChild (1).GetChild (0).GetComponent<RectTransform> ();

        directionQueue = new Queue<PlayerBehaviour.CharacterDirection> ();
    }

    #endregion

    #region Custom Function

    internal void Initialize()
    {
        isAttacking = false;

        playerBehaviour.Initialize();
        // A configured range of zero or less falls back to 3.5 units.
        this.PlayerRange = Manager<GameManager>.Instance.PlayerRange <= 0 ? 3.5f : Manager<GameManager>.Instance.PlayerRange;

        RightRangeProperties.Range = PlayerRange;
        LeftRangeProperties.Range = PlayerRange;

        playerBehaviour.CharacterBehaviour.OnAttackCompletedEvent += OnAttackCompleted;
        playerBehaviour.CharacterBehaviour.OnLandCompletedEvent += OnLandCompleted;
        playerBehaviour.CharacterBehaviour.OnLandRecoverCompletedEvent += OnLandRecover;
    }

    private void OnDisable()
    {
        playerBehaviour.CharacterBehaviour.OnAttackCompletedEvent -= OnAttackCompleted;
        playerBehaviour.CharacterBehaviour.OnLandCompletedEvent -= OnLandCompleted;
        playerBehaviour.CharacterBehaviour.OnLandRecoverCompletedEvent -= OnLandRecover;
    }
        
    void Update()
    {
        // Targets and ranges are refreshed before the indicator widths are set, so the bars match
        // this frame.
        CheckEnemyDistance();

        LeftRangeProperties.RangeIndicator.sizeDelta = new Vector2(LeftRangeProperties.Range, 0);
        RightRangeProperties.RangeIndicator.sizeDelta = new Vector2(RightRangeProperties.Range, 0);

        if (playerBehaviour.IsIntroDone)
        {
            // A dead player freezes both timers until Revive rebinds the animator.
            if (playerBehaviour.CharacterAnimator.GetBool ("Death")) return;
                
            if (!playerBehaviour.IsHurt)
            {
                // Once the cooldown has run out, the miss state ends exactly once, because its
                // flag is cleared before the queued direction is replayed.
                if (playerBehaviour.AttackCooldown > 0)
                    playerBehaviour.AttackCooldown -= Time.deltaTime;
                else
                {
                    if (playerBehaviour.IsAttackMissed)
                    {
                        playerBehaviour.IsAttackMissed = false;
                        OnRecoverMissed();
                    }
                }
            }
            else
            {
                // Stun counts down by frame time; TakeDamage's 0.75 seconds lasts about 45 frames
                // at 60 fps, after which IsHurt is cleared and one queued direction is replayed.
                if (playerBehaviour.StunTime <= 0)
                {
                    playerBehaviour.StunTime = 0;
                    playerBehaviour.IsHurt = false;
                    OnRecoverHurt ();
                }
                else
                    playerBehaviour.StunTime -= Time.deltaTime;
            }
        }
        else
        {
            // Until the intro finishes, the only work is waiting for the transition named
            // introDone; that sets IsIntroDone, which also unlocks CheckQueue, and starts the
            // tutorial.
            if (playerBehaviour.CharacterAnimator.GetAnimatorTransitionInfo (0).IsUserName ("introDone"))
            {
                Manager<CameraController>.Instance.EnableWorldUICamera(true);
                Manager<CameraController>.Instance.ChangeFov(40, 0.5f);
                playerBehaviour.IsIntroDone = true;

                Screen<TutorialScreen>.Instance.StartTutorial();
            }
        }
    }

    internal void LeftPunch() => CheckQueue (PlayerBehaviour.CharacterDirection.Left);

    internal void RightPunch() => CheckQueue (PlayerBehaviour.CharacterDirection.Right);

    /// <summary>
    /// There are three outcomes. While hurt, missed, jumping or landing, the queue is reset to just
    /// this input, so only the latest press survives. While an attack runs or inputs are waiting,
    /// the input is appended, and a queue without the IsAttacking flag is emptied first. Otherwise
    /// the punch fires at once, but only from the idle state, so input in any other state is
    /// dropped.
    /// </summary>
    void CheckQueue(PlayerBehaviour.CharacterDirection direction)
    {
        if (!playerBehaviour.IsIntroDone) return;
            
        AnimatorStateInfo stateInfo = playerBehaviour.CharacterAnimator.GetCurrentAnimatorStateInfo (0);

        if (playerBehaviour.IsHurt ||
            playerBehaviour.IsAttackMissed ||
            playerBehaviour.CharacterAnimator.GetCurrentAnimatorStateInfo (0).IsName ("jump") ||
            playerBehaviour.CharacterAnimator.GetCurrentAnimatorStateInfo (0).IsName ("land"))
        {
            directionQueue.Clear ();
            directionQueue.Enqueue (direction);
        }
        else if (playerBehaviour.CharacterAnimator.GetBool ("IsAttacking") || directionQueue.Count > 0 || isAttacking)
        {
            if (!playerBehaviour.CharacterAnimator.GetBool ("IsAttacking") && directionQueue.Count > 0)
                directionQueue.Clear();

            directionQueue.Enqueue (direction);
        }
        else if (stateInfo.IsName("idle"))
        {
            PlayerAttackDirection(direction);
        }
    }
    
    void PlayerAttackDirection(PlayerBehaviour.CharacterDirection characterDirection)
    {
        if (playerBehaviour.CharacterAnimator.GetBool ("Death")) return;

        // The direction is stored before the switch; OnMiss reads it to aim the miss effect, and
        // Front rotates nothing and starts no attack.
        playerBehaviour.characterDirection = characterDirection;

        switch (characterDirection)
        {
            case PlayerBehaviour.CharacterDirection.Front:
                break;
            case PlayerBehaviour.CharacterDirection.Left:
                playerBehaviour.SetPlayerRotation (playerBehaviour.CharacterRotations.left);
                SetPlayerAttackPosition(LeftRangeProperties.EnemyTargetTransform);
                break;
            case PlayerBehaviour.CharacterDirection.Right:
                playerBehaviour.SetPlayerRotation(playerBehaviour.CharacterRotations.right);
                SetPlayerAttackPosition(RightRangeProperties.EnemyTargetTransform);
                break;
        }
    }

    /// <summary>
    /// A live, active target is dashed to and hit. Without one, the swing is a miss while the
    /// tutorial is unfinished, or in tournament mode unless the previous swing already missed
    /// (&amp;&amp; binds before ||). In any other case the queue is simply cleared.
    /// </summary>
    void SetPlayerAttackPosition(Transform target)
    {
        // The voice plays before the target check, so misses and dropped swings voice it as well.
        MasterAudio.PlaySoundAndForget("bheem_attackvoice", 1f);

        if (target != null && target.gameObject.activeInHierarchy && !target.GetComponent<EnemyBehaviour> ().IsDead)
        {
            EnemyBehaviour enemyBehaviour = target.GetComponent<EnemyBehaviour>();
            Vector3 targetPosition = Vector3.zero;

            // The stop point is one localScale.x short of the enemy, on the player's side; with an
            // enemy at x 10, a scale of 1 and the player at x 4, the target x is 9.
            if (target.position.x < PlayerTransform.position.x)
            {
                targetPosition = new Vector3(target.position.x + target.localScale.x, PlayerTransform.position.y);
            }

            if (target.position.x > PlayerTransform.position.x)
            {
                targetPosition = new Vector3(target.position.x - target.localScale.x, PlayerTransform.position.y);
            }
            
            // The enemy's reaction depends on its health before damage: above 1 plays Hurt,
            // otherwise Dead, with the slow-motion roll. The damage itself lands when the dash
            // ends.
            if (enemyBehaviour.Health > 1) 
                enemyBehaviour.EnemyAnimator.SetTrigger("Hurt");
            else
            {
                if (slowMotionChance >= Random.value)
                {
                    Manager<TimeManager>.Instance.DoSlowMotion(0.1f);
                }
                enemyBehaviour.EnemyAnimator.SetTrigger("Dead");
            }
            
            playerBehaviour.CharacterAnimator.SetTrigger("Attack");

            Singleton<CombatParticleSpawnManager>.Instance.Spawn(ParticleGroup.Combat, "dashdust", PlayerTransform,
                playerBehaviour.CharacterBehaviour.transform.rotation);

            MasterAudio.PlaySoundAndForget("bheem_dash", 1f);
            
            playerBehaviour.HadAttackMissed = false;
            Manager<CameraController>.Instance.MoveX(targetPosition.x, 0.5f);
            // isAttacking stays true through the dash, so CheckQueue queues further presses
            // instead of starting another dash.
            isAttacking = true;
            StartCoroutine(MoveToAttackPosition(PlayerTransform.position, targetPosition, enemyBehaviour, defaultDamagePerHit));
        }
        else if (!playerBehaviour.HadAttackMissed && TournamentManager.IsTournamentMode || !TutorialManager.IsTutorialDone)// If player attacks and no enemies are in range.
        {
            // Initiate an enemy attack before pausing the game.
            if (!TutorialManager.IsTutorialDone)
            {
                StartCoroutine(DelayEnemyTutorialAttack());
            }
            // HadAttackMissed allows only one tournament miss in a row, and the next landed dash
            // clears it; IsAttackMissed holds the miss state until Update's cooldown check ends
            // it.
            playerBehaviour.HadAttackMissed = true;
            playerBehaviour.IsAttackMissed = true;
            // Reset ranges.
            {
                RightRangeProperties.Range = PlayerRange;
                LeftRangeProperties.Range = PlayerRange;
                
                // Targets otherwise persist between scans, so clearing them here means a side has
                // no target until an enemy is inside its reach again.
                LeftRangeProperties.EnemyTargetTransform = RightRangeProperties.EnemyTargetTransform = null;

            }

            // Set combo to zero.
            Screen<GameplayScreen>.Instance.gameplayPanel.UpdateCombo(Manager<GameManager>.Instance.ComboCounter = 0);

            // Player miss animation.
            playerBehaviour.CharacterAnimator.SetTrigger("Miss");

            // Trigger call back.
            OnMiss();
        }
        else if (TutorialManager.IsTutorialDone)
        {
            directionQueue.Clear();
        }
    }

    /// <summary>
    /// In the tutorial, the left-side target, if there is one, attacks half a second after the
    /// miss.
    /// </summary>
    IEnumerator DelayEnemyTutorialAttack()
    {
        yield return new WaitForSeconds(0.5f);
        if (LeftRangeProperties.EnemyTargetTransform)
            LeftRangeProperties.EnemyTargetTransform.GetComponent<EnemyBehaviour>().EnemyAnimator.SetTrigger("Attack");
    }
    
    /// <summary>
    /// Widens a side's range to at least the distance to its target; with a base of 3.5 and a
    /// target 4.2 units away, the result is 4.2. With rangeOffset at 0, the combo adds nothing.
    /// </summary>
    float DynamicRange(Transform farthestEnemyInRange)
    {
        const float rangeOffset = 0f;

        float distance = Vector3.Distance(PlayerTransform.position, farthestEnemyInRange.position);

        float range = PlayerRange + (Manager<GameManager>.Instance.ComboCounter * rangeOffset);

        return Mathf.Max(distance, range);
    }

    /// <summary>
    /// Reach is measured along x only. Each enemy left or right of the player is flagged as in or
    /// out of range, and the nearest in-range enemy on each side becomes that side's target. When
    /// no enemy on a side is in range, the earlier target is kept unless it is dead, and
    /// DynamicRange then grows the range to cover it.
    /// </summary>
    void CheckEnemyDistance()
    {
        ReadOnlyCollection<EnemyBehaviour> enemies = Manager<EnemyManager>.Instance.Enemies;

        float leftMinDistance = Mathf.Infinity, rightMinDistance = Mathf.Infinity;

        Vector3 playerPosition = PlayerTransform.position;

        LeftRangeProperties.Reach = playerPosition.x - LeftRangeProperties.Range;
        RightRangeProperties.Reach = playerPosition.x + RightRangeProperties.Range;

        for (int i = 0; i < enemies.Count; i++)
        {
            Vector3 enemyPosition = enemies[i].EnemyTransform.position;

            if (enemyPosition.x < PlayerTransform.position.x)
            {
                float distance = Mathf.Abs(playerPosition.x - enemyPosition.x);

                // If enemy is within range and is closest to player
                if (enemyPosition.x > LeftRangeProperties.Reach && distance < leftMinDistance)
                {
                    LeftRangeProperties.EnemyTargetTransform = enemies[i].EnemyTransform;
                    leftMinDistance = distance;
                }

                enemies[i].DetectedByPlayerRange(enemyPosition.x > LeftRangeProperties.Reach); // Check if the player is able to attack the enemy
            }
            else if (enemyPosition.x > PlayerTransform.position.x)
            {
                float distance = Mathf.Abs(playerPosition.x - enemyPosition.x);

                // If enemy is within range and is closest to player
                if (enemyPosition.x < RightRangeProperties.Reach && distance < rightMinDistance)
                {
                    RightRangeProperties.EnemyTargetTransform = enemies[i].EnemyTransform;
                    rightMinDistance = distance;
                }

                enemies[i].DetectedByPlayerRange(enemyPosition.x < RightRangeProperties.Reach); // Check if the player is able to attack the enemy
            }
        }

        // With a target the indicator shows at full opacity, and without one at 0.25. A dead
        // target is dropped only after this frame's range has been set from it.
        if (LeftRangeProperties.EnemyTargetTransform) // If left target is visible
        {
            LeftRangeProperties.Range = DynamicRange(LeftRangeProperties.EnemyTargetTransform);
            LeftRangeProperties.RangeIndicator.GetComponent<CanvasGroup>().alpha = 1;

            if (LeftRangeProperties.EnemyTargetTransform.GetComponent<EnemyBehaviour> ().IsDead)
                LeftRangeProperties.EnemyTargetTransform = null;
            
            leftRangeFists.SetActive(true);
        }
        else
        {
            LeftRangeProperties.RangeIndicator.GetComponent<CanvasGroup>().alpha = 0.25f;
            LeftRangeProperties.Range = PlayerRange;
            leftRangeFists.SetActive(false);
        }

        if (RightRangeProperties.EnemyTargetTransform) // If right target is visible
        {
            RightRangeProperties.Range = DynamicRange(RightRangeProperties.EnemyTargetTransform);
            RightRangeProperties.RangeIndicator.GetComponent<CanvasGroup>().alpha = 1;

            if (RightRangeProperties.EnemyTargetTransform.GetComponent<EnemyBehaviour>().IsDead)
                RightRangeProperties.EnemyTargetTransform = null;

            rightRangeFists.SetActive(true);
        }
        else
        {
            RightRangeProperties.RangeIndicator.GetComponent<CanvasGroup>().alpha = 0.25f;
            RightRangeProperties.Range = PlayerRange;
            rightRangeFists.SetActive(false);
        }
    }

    /// <summary>
    /// t advances by frame time over 0.2 seconds, and SmoothStep, which clamps t to the 0..1 range,
    /// eases the lerp so the last frame lands exactly on endPos. The sky dragon's x follows the
    /// player on every step.
    /// </summary>
    IEnumerator MoveToAttackPosition(Vector3 startPos, Vector3 endPos, EnemyBehaviour enemyBehaviour, int damage)
    {
        float seconds = 0.2f;
            
        float t = 0;

        while (t <= 1f)
        {
            t += Time.deltaTime / seconds;
            PlayerTransform.position = Vector3.Lerp(startPos, endPos, Mathf.SmoothStep(0, 1, t));
            Manager<SkyDragonPowerManager>.Instance.SkyDragonTransform.position = 
                new Vector3(
                    PlayerTransform.position.x, 
                    Manager<SkyDragonPowerManager>.Instance.SkyDragonTransform.position.y, 
                    Manager<SkyDragonPowerManager>.Instance.SkyDragonTransform.position.z);
            yield return null;
        }
            
        // Spawn attack hit
        Singleton<CombatParticleSpawnManager>.Instance.Spawn(ParticleGroup.Combat, "attackhit", PlayerTransform, 
            Quaternion.LookRotation(endPos - startPos));

        MasterAudio.PlaySoundAndForget("attack_hit", 1f);

        // Each landed hit raises the combo by ComboMultiplier, and the panel shows the new total.
        Screen<GameplayScreen>.Instance.gameplayPanel.UpdateCombo(
            Manager<GameManager>.Instance.ComboCounter += Manager<GameManager>.Instance.ComboMultiplier);

        Manager<CameraShakeManager>.Instance.StartShake(playerHitShakeProperties);

        // Damage is applied only after the dash, and isAttacking is released right after it.
        enemyBehaviour.TakeDamage(damage);
        isAttacking = false;

        if (enemyBehaviour.IsDead)
        {
            Singleton<UserDataManager>.Instance.gameResult.kills++;

            // A kill counts as flawless while the run's hurtCount is zero or less.
            if (Singleton<UserDataManager>.Instance.gameResult.hurtCount <= 0)
            {
                Singleton<UserDataManager>.Instance.gameResult.flawlessKills++;
            }

            Screen<GameplayScreen>.Instance.gameplayPanel.UpdateScore (enemyBehaviour.ScoreToGive);

            Singleton<SkyDragonPanel>.Instance.UpdateSkyDragonPowerAmount (Manager<GameManager>.Instance.SkyDragonPowerGainPerHit,
                enemyBehaviour.EnemyTransform);
        }
    }

    internal void ClearDirectionQueue() => directionQueue.Clear ();

    #region Callback Functions

    /// <summary>
    /// Each callback replays at most one queued direction; the rest wait for the next completion.
    /// </summary>
    void OnAttackCompleted()
    {
        if (directionQueue.Count > 0)
        {
            PlayerAttackDirection(directionQueue.Dequeue());
        }
    }

    void OnLandCompleted()
    {
        HasLanded = true;
        Manager<CameraController>.Instance.ChangeFov(40, 0.5f);
    }

    /// <summary>
    /// Recovering from a landing drops inputs made during it and restores the shield effect to
    /// match HasShield.
    /// </summary>
    void OnLandRecover()
    {
        HasLanded = false;
        directionQueue.Clear ();
        shieldParticle.SetActive (Manager<GameManager>.Instance.HasShield);

        Manager<CameraController>.Instance.EnableWorldUICamera(true);
    }
    void OnRecoverMissed()
    {
        Manager<CameraController>.Instance.EnableWorldUICamera(true);
        if (directionQueue.Count > 0)
        {
            PlayerAttackDirection(directionQueue.Dequeue());
        }
    }

    void OnRecoverHurt()
    {
        Manager<CameraController>.Instance.EnableWorldUICamera(true);
        if (directionQueue.Count > 0)
        {
            PlayerAttackDirection(directionQueue.Dequeue());
        }
    }

    // Callbacks for miss attack.
    void OnMiss()
    {
        // The miss effect is turned -90 or 90 degrees about Y for the last direction, and Front
        // keeps the identity rotation.
        Quaternion rotation = Quaternion.identity;
        switch (playerBehaviour.characterDirection)
        {
            case PlayerBehaviour.CharacterDirection.Left:
                rotation = Quaternion.Euler (Vector3.up * -90);
                break;
            case PlayerBehaviour.CharacterDirection.Right:
                rotation = Quaternion.Euler (Vector3.up * 90);
                break;
        }
        Singleton<CombatParticleSpawnManager>.Instance.Spawn(ParticleGroup.Combat, "attackmiss", PlayerTransform, rotation);
        MasterAudio.PlaySoundAndForget("attack_miss", 1f);
        directionQueue.Clear();
        Manager<CameraController>.Instance.EnableWorldUICamera(false);
    }

    #endregion

    #endregion
}
