/*
 * Drives one pooled enemy that walks toward the player along x, stops when it is in reach or
 * blocked, and attacks on a cooldown. It registers with EnemyManager when enabled and leaves it on
 * death or disable, and it reads that list each frame to find a blocking enemy ahead. ManageUpdate
 * is the per-frame entry point and is called from outside, since the class has no Update. Dying
 * turns on physics, knocks the body back, then disables it after fallingTime. OnObjectReuse
 * restores the state that death changed so the object can be spawned again.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using UI.Abstract;
using UnityEngine;
using UnityEngine.UI;

public class EnemyBehaviour : PoolObject
{
    GameObject enemyGameObject;
    Rigidbody enemyRigidbody;
    Canvas healthCanvas;
    Slider healthBar;
    Transform healthBarBG;
    Outline healthBarOutline;

    SkinnedMeshRenderer skinnedMeshRenderer;
    Material[] defaultMaterials;

    Vector3 originalScale;
    /// <summary>
    /// Set by CheckOtherEnemyDistances; while it is non-null, ManageUpdate stops this enemy instead
    /// of moving it.
    /// </summary>
    Transform nearestEnemyTransform = null; //Find my nearest forward enemy
    float defaultRange = 1f;
    /// <summary>
    /// Scratch value that CheckPlayerDistance and CheckOtherEnemyDistances both overwrite; it
    /// carries no state between frames.
    /// </summary>
    float enemyRange;
    int defaultDamagePerHit = 1;
    int health;
    float attackCooldown = 1.5f;
    /// <summary>
    /// Counts up the seconds spent able to attack; an attack fires once it reaches attackCooldown,
    /// and it returns to 0 after an attack, on hurt, or whenever attacking is blocked.
    /// </summary>
    float nextAttackTime;
    int scoreToGive;
    /// <summary>
    /// Static, so the suffix keeps rising across all instances and pool reuses.
    /// </summary>
    static int enemyCount = 0; //For naming

    //Gameplay mechanics
    bool showOnce;
    float fallingTime = 2.5f;
    /// <summary>
    /// Radius in world units around the player inside which the sky dragon power kills this enemy.
    /// </summary>
    float skyDragonPowerDistance = 6;

    internal Transform EnemyTransform { get; private set; }
    internal Animator EnemyAnimator { get; private set; }
    internal EnemyDirection EnemyDirection { get; set; }
    internal EnemyType EnemyType { get; set; }
    /// <summary>
    /// Reading this also recolours the health bar fill for the type; any type not listed gives 0
    /// and leaves the colour unchanged.
    /// </summary>
    int MaxHealth
    {
        get
        {
            switch (EnemyType)
            {
                case EnemyType.Small:
                    healthBar.fillRect.GetComponent<Image>().color = Color.blue;
                    return 1;
                case EnemyType.Medium:
                    healthBar.fillRect.GetComponent<Image>().color = Color.yellow;
                    return 2;
                case EnemyType.Large:
                    healthBar.fillRect.GetComponent<Image>().color = Color.red;
                    return 3;
                default:
                    return 0;
            }
        }
    }
    internal bool IsPlayerInRange { get; set; }
    /// <summary>
    /// Every write through this setter plays the hurt sound, and that includes the killing blow
    /// from TakeDamage.
    /// </summary>
    internal int Health
    {
        get
        {
            return health;
        }
        private set
        {
            health = value;
            PlayHurt();
        }
    }
    /// <summary>
    /// Reading this also sends the multiplier tier to the gameplay panel: a combo up to 20 gives 1,
    /// 21 to 30 gives 2 and above 30 gives 3, and the stored score is scaled by that tier in place.
    /// </summary>
    internal int ScoreToGive
    {
        get
        {
            if (Manager<GameManager>.Instance.ComboCounter <= 20)
            {
                Screen<GameplayScreen>.Instance.gameplayPanel.UpdateScoreMultiplier(1);
            }
            else if (Manager<GameManager>.Instance.ComboCounter > 20 && Manager<GameManager>.Instance.ComboCounter <= 30)
            {
                Screen<GameplayScreen>.Instance.gameplayPanel.UpdateScoreMultiplier(2);
                scoreToGive *= 2;
            }
            else if (Manager<GameManager>.Instance.ComboCounter > 30)
            {
                Screen<GameplayScreen>.Instance.gameplayPanel.UpdateScoreMultiplier(3);
                scoreToGive *= 3;
            }
            return scoreToGive;
        }
        set
        {
            scoreToGive = value;
        }
    }
    internal int DefaultDamagePerHit => defaultDamagePerHit;
    internal bool IsDead { get; set; }
    internal float DropCoinChance { get; set; }

    void Awake()
    {
        //Cache
        enemyGameObject = gameObject;
        EnemyTransform = transform;
        originalScale = EnemyTransform.localScale;
        EnemyAnimator = GetComponentInChildren<Animator>();
        enemyRigidbody = GetComponent<Rigidbody>();
        healthCanvas = GetComponentInChildren<Canvas>();
        healthBar = GetComponentInChildren<Slider>();
        healthBarBG = healthBar.GetComponent<RectTransform>().GetChild(0);
        // Reuses an Outline already on the background, or else adds one.
        healthBarOutline = healthBarBG.GetComponent<Outline>() ? healthBarBG.GetComponent<Outline>() : healthBarBG.gameObject.AddComponent<Outline>();
        skinnedMeshRenderer = EnemyTransform.GetChild(0).GetComponentInChildren<SkinnedMeshRenderer>();
        // Copy of the starting materials, put back in OnObjectReuse after a flame kill swaps in
        // the burnt set.
        defaultMaterials = skinnedMeshRenderer.materials;

        EnemyDirection = EnemyDirection.GoingRight;
        EnemyType = EnemyType.Small;
        // CameraController must be initialized before this Awake, or the canvas gets no world
        // camera.
        healthCanvas.worldCamera = Manager<CameraController>.Instance.WorldUICamera;
        IsDead = false;
        healthBarOutline.effectDistance = healthBarOutline.effectDistance = Vector2.one * .05f;
        healthBarOutline.effectColor = new Color32(0, 255, 255, 128);
    }

    void OnEnable()
    {
        // Runs again on each pooled reactivation, so a reused enemy rejoins the manager's list.
        if(Manager<EnemyManager>.Instance) Manager<EnemyManager>.Instance.AddEnemy(this);
    }

    internal override void OnObjectReuse()
    {
        // Undoes Dead: physics goes back to kinematic, the scale and materials are restored and
        // the health canvas is shown again.
        enemyRigidbody.isKinematic = true;
        EnemyTransform.localScale = originalScale;
        skinnedMeshRenderer.materials = defaultMaterials;
        IsDead = false;
        healthCanvas.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        // Dead has usually removed this enemy already, so the Contains check avoids a second
        // removal.
        if (Manager<EnemyManager>.Instance && Manager<EnemyManager>.Instance.Enemies.Contains(this))
        {
            Manager<EnemyManager>.Instance.RemoveEnemy(this);
        }
    }

    internal void Initialize(string name, EnemyType enemyType, int scoreToGive, float attackCooldown)
    {
        enemyGameObject.name = string.Format("{0} {1}", name, enemyCount++);
        EnemyType = enemyType;
        // Writes the field directly so that initializing does not play the hurt sound through the
        // Health setter.
        health = MaxHealth;
        healthBar.maxValue = MaxHealth;
        healthBar.value = MaxHealth;
        ScoreToGive = scoreToGive;
        this.attackCooldown = attackCooldown;
    }

    internal float Speed { get; set; }

    internal void ManageUpdate()
    {
        CheckPlayerDistance();
        CheckOtherEnemyDistances();

        //Die on skydragon power
        if(Manager<SkyDragonPowerManager>.Instance.skyDragonPowerState == SkyDragonPowerState.Casting || Singleton<PlayerBehaviour>.Instance.PlayerControl.HasLanded)
        {
            if(Vector3.Distance(EnemyTransform.position,Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform.position)<= skyDragonPowerDistance)
            {
                //see power type
                if(Manager<SkyDragonPowerManager>.Instance.skyDragonPowerType == SkyDragonPowerType.Flame)
                {
                    skinnedMeshRenderer.materials = Manager<EnemyManager>.Instance.BurntMaterials;
                }

                EnemyAnimator.SetTrigger("Dead");
                TakeDamage(MaxHealth + 1);

                // Adds ComboMultiplier to the combo before the score is read, so the kill can
                // already land in a higher score tier.
                Screen<GameplayScreen>.Instance.gameplayPanel.UpdateCombo(Manager<GameManager>.Instance.ComboCounter += Manager<GameManager>.Instance.ComboMultiplier);
                Screen<GameplayScreen>.Instance.gameplayPanel.UpdateScore(ScoreToGive);
                return;
            }
        }

        // A tutorial pause overrides every other step, including attacks and the health canvas
        // alignment.
        if (Manager<TutorialManager>.Instance.IsStopEnemy)
        {
            Stop();
            return;
        }

        if (IsPlayerInRange)
        {
            Stop();
            // No attack starts while the hurt transition or hurt state is playing, and the
            // cooldown starts again from zero.
            if(!EnemyAnimator.GetAnimatorTransitionInfo(0).IsUserName("isHurt") && !EnemyAnimator.GetCurrentAnimatorStateInfo(0).IsName("hurt"))
            {
                if (CanEnemyAttack())
                {
                    // Example: with attackCooldown 1.5 at 60 frames per second, about 90 eligible
                    // frames pass between attacks. The trigger only starts the animation; the
                    // damage comes through EnemyCharacterScript.AttackPlayer.
                    if (nextAttackTime >= attackCooldown && Singleton<PlayerBehaviour>.Instance.PlayerHealth > 0)
                    {
                        nextAttackTime = 0;

                        //Enemy attack voice
                        switch (EnemyType)
                        {
                            case EnemyType.Small:
                                MasterAudio.PlaySoundAndForget("skyisland_enemy_small_attack");
                                break;
                            case EnemyType.Medium:
                                MasterAudio.PlaySoundAndForget("skyisland_enemy_medium_attack");
                                break;
                            case EnemyType.Large:
                                MasterAudio.PlaySoundAndForget("skyisland_enemy_large_attack");
                                break;
                        }

                        EnemyAnimator.SetTrigger("Attack");
                    }
                    else
                    {
                        nextAttackTime += Time.deltaTime;
                    }
                }
                else
                {
                    nextAttackTime = 0;
                }
            }
            else
            {
                nextAttackTime = 0;
            }
            
        }
            
        // Keeps the health bar unrotated in world space even though Move turns the enemy to face
        // the player.
        healthCanvas.GetComponent<RectTransform>().eulerAngles = Vector3.zero;
        if (!nearestEnemyTransform && !IsPlayerInRange && !Singleton<PlayerBehaviour>.Instance.IsHurt)
        {
            // More than 10 units away from the player, the enemy runs at three times Speed, so
            // Speed 2 becomes 6.
            if (Vector3.Distance(Singleton<PlayerBehaviour>.Instance.transform.position, EnemyTransform.position) > 10)
                Move(Speed * 3.0f);
            else
                Move(Speed);
        }
        else if (Singleton<PlayerBehaviour>.Instance.IsHurt)
        {
            nextAttackTime = 0;
            Stop();
        }
        else
        {
            Stop();
        }
    }

    bool CanEnemyAttack()
    {
        if (Singleton<PlayerBehaviour>.Instance.IsHurt || Singleton<PlayerBehaviour>.Instance.IsJumpedOut || Manager<LevelManager>.Instance.EnemyDoesntAttack)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The particle and hurt sound play even on a killing hit; the bar is lowered only when the
    /// enemy survives, because Dead hides it.
    /// </summary>
    internal void TakeDamage(int damageTaken)
    {
        Singleton<CombatParticleSpawnManager>.Instance.Spawn(ParticleGroup.Combat, "enemyhurt", EnemyTransform, EnemyTransform.rotation);
        Health -= damageTaken;
        if (health <= 0)
        {
            Dead();
        }
        else
        {
            nextAttackTime = 0;
            healthBar.value -= damageTaken;
        }
    }

    void Dead()
    {
        IsDead = true;
        healthCanvas.gameObject.SetActive(false);
        // Leaving the manager's list here makes OnDisable skip its own removal later.
        Manager<EnemyManager>.Instance.RemoveEnemy(this);

        var dropChance = UnityEngine.Random.value;
        // Random.value lies in 0 to 1, so EnemyCoinChance 0.3 drops a coin about three times in
        // ten; coins come only after the tutorial, and double coin adds a second orb 0.1 seconds
        // later.
        if (Manager<LevelManager>.Instance.EnemyCoinChance >= dropChance && TutorialManager.IsTutorialDone)
        {
            StartCoroutine(GainCoinDelay(0));

            if (Manager<GameManager>.Instance.IsDoubleCoin)
            {
                StartCoroutine(GainCoinDelay(0.1f));           
            }
        }

        // Physics takes over and the body is knocked up 10 and backward against its walking
        // direction, with a random sideways push between −5 and 5 on z.
        enemyRigidbody.isKinematic = false;
        switch (EnemyDirection)
        {
            case EnemyDirection.GoingRight:
                enemyRigidbody.AddForce(new Vector3(-UnityEngine.Random.Range(2.5f, 5f), 10, UnityEngine.Random.Range(-5f, 5f)), ForceMode.Impulse);
                break;
            case EnemyDirection.GoingLeft:
                enemyRigidbody.AddForce(new Vector3(UnityEngine.Random.Range(2.5f, 5f), 10, UnityEngine.Random.Range(-5f, 5f)), ForceMode.Impulse);
                break;
        }

        StartCoroutine(WaitForEnemyFall());
    }

    IEnumerator GainCoinDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        Screen<GameplayScreen>.Instance.gameplayPanel.SpawnCoinOrb(EnemyTransform, Screen<GameplayScreen>.Instance.gameplayPanel.coinIcon.transform);
        Screen<GameplayScreen>.Instance.gameplayPanel.UpdateCoin(1);
    }

    IEnumerator WaitForEnemyFall()
    {
        yield return new WaitForSeconds(fallingTime);
        Disable();
    }

    /// <summary>
    /// Only x changes, because enemies walk along one axis; setting Run to the speed means Stop,
    /// through Move(0), also switches the animator to idle.
    /// </summary>
    internal void Move(float speed)
    {
        if (IsDead)
        {
            return;
        }

        var dest = EnemyTransform.position;
        switch (EnemyDirection)
        {
            case EnemyDirection.GoingRight:
                dest.x += speed * Time.deltaTime;
                break;
            case EnemyDirection.GoingLeft:
                dest.x -= speed * Time.deltaTime;
                break;
        }
        EnemyAnimator.SetFloat("Run", speed);
        EnemyTransform.position = dest;
        // The look target takes the enemy's own y, so the enemy turns about the vertical axis
        // only.
        EnemyTransform.LookAt(new Vector3(Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform.position.x, EnemyTransform.position.y, Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform.position.z));
    }

    void Stop()
    {
        Move(0);
    }

    void CheckPlayerDistance()
    {
        var bheemPos = Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform.position;
        var bheemScale = Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform.localScale;
        switch (EnemyDirection)
        {
            case EnemyDirection.GoingRight:

                enemyRange = EnemyTransform.position.x + (EnemyTransform.localScale.x * 0.5f) + defaultRange;
                // The front edge plus defaultRange is compared against the player's near edge.
                // Example: an enemy at x 0 with scale 1 reaches 1.5, and a player at x 2 with
                // scale 1 has its near edge at 1.5, so the player is in range.
                IsPlayerInRange = enemyRange >= bheemPos.x - (bheemScale.x * 0.5f);

                // During tutorial step 10, when that step's panel is hidden, it is shown once and
                // the right-attack hint particle spawns on every frame the player stays in range.
                if (IsPlayerInRange && !TutorialManager.IsTutorialDone && Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 10 && !Screen<TutorialScreen>.Instance.tutorialHolders[Screen<TutorialScreen>.Instance.CurrentTutorialIndex].activeInHierarchy)
                {
                    if (!showOnce)
                    {
                        Screen<TutorialScreen>.Instance.ShowTutorial(Screen<TutorialScreen>.Instance.CurrentTutorialIndex);
                        showOnce = true;
                    }
                    Screen<GameplayScreen>.Instance.gameplayPanel.SpawnRightAttackButtonTutorialParticle();
                }
                break;
            case EnemyDirection.GoingLeft:
                enemyRange = EnemyTransform.position.x - (EnemyTransform.localScale.x * 0.5f) - defaultRange;
                IsPlayerInRange = enemyRange <= bheemPos.x + (bheemScale.x * 0.5f);
                break;
        }
    }

    /// <summary>
    /// Picks the closest enemy ahead within range as the blocker. The loop returns on reaching this
    /// enemy, so only enemies earlier in the manager's list are checked.
    /// </summary>
    void CheckOtherEnemyDistances()
    {
        var enemies = Manager<EnemyManager>.Instance.Enemies;
        float offsetRightDist = Mathf.Infinity;
        float offsetLeftDist = Mathf.Infinity;
        for (int i = 0; i < enemies.Count; i++)
        {
            // Clears a blocker that is no longer in the manager's list, for example one that has
            // died.
            if (nearestEnemyTransform && !enemies.Contains(nearestEnemyTransform.GetComponent<EnemyBehaviour>()))
            {
                nearestEnemyTransform = null;
            }

            if (enemies[i] == this)
                return;

            var enemyPos = enemies[i].EnemyTransform.position;
            switch (EnemyDirection)
            {
                case EnemyDirection.GoingRight:
                    // Random.Range with int arguments returns 1 or 2, so the spacing gap is rolled
                    // again for every enemy checked.
                    enemyRange = EnemyTransform.position.x + (EnemyTransform.localScale.x * 0.5f) + (defaultRange + UnityEngine.Random.Range(1, 3));
                    if (enemyPos.x < enemyRange)
                    {
                        float offset = Mathf.Abs(EnemyTransform.position.x - enemyPos.x);
                        if (offset < offsetRightDist)
                        {
                            nearestEnemyTransform = enemies[i].EnemyTransform;
                            offsetRightDist = offset;
                            continue;
                        }
                    }
                    // Drops the current blocker once it has moved beyond this frame's range.
                    if (nearestEnemyTransform)
                    {
                        if (nearestEnemyTransform.position.x > enemyRange)
                            nearestEnemyTransform = null;
                    }
                    break;
                case EnemyDirection.GoingLeft:
                    enemyRange = EnemyTransform.position.x - (EnemyTransform.localScale.x * 0.5f) - (defaultRange + UnityEngine.Random.Range(1, 3));
                    if (enemyPos.x > enemyRange)
                    {
                        float offset = Mathf.Abs(EnemyTransform.position.x - enemyPos.x);
                        if (offset < offsetLeftDist)
                        {
                            nearestEnemyTransform = enemies[i].EnemyTransform;
                            offsetLeftDist = offset;
                            continue;
                        }
                    }
                    if (nearestEnemyTransform)
                    {
                        if (nearestEnemyTransform.position.x < enemyRange)
                            nearestEnemyTransform = null;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Damage is applied to the player and counted in the result. Hitting the player during
    /// tutorial step 10 closes that step and moves to the next.
    /// </summary>
    internal void AttackPlayer(int damage)
    {
        Singleton<CombatParticleSpawnManager>.Instance.Spawn(ParticleGroup.Combat, "bheemhurt", Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform, EnemyTransform.rotation);
        MasterAudio.PlaySoundAndForget("bheem_hurt");
        Singleton<PlayerBehaviour>.Instance.TakeDamage(damage);
        Singleton<UserDataManager>.Instance.gameResult.hurtCount++;

        if (!TutorialManager.IsTutorialDone && Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 10)
        {
            Screen<TutorialScreen>.Instance.HideCurrentTutorial(Screen<TutorialScreen>.Instance.CurrentTutorialIndex);
            Screen<TutorialScreen>.Instance.NextTutorial();
            Screen<TutorialScreen>.Instance.nextTutorialButton.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the outline and health bar only while this enemy is inside the player's detection
    /// range.
    /// </summary>
    internal void DetectedByPlayerRange(bool isDetected)
    {
        //Enable Outline and healthbar
        healthBarOutline.enabled = isDetected;
        healthBar.gameObject.SetActive(isDetected);
    }

    void PlayHurt()
    {
        // Only world IDs 0 and 1 have hurt voices; any other world plays no sound.
        switch(Singleton<WorldManager>.Instance.CurrentWorldID)
        {
            //Enemy hurt voice on World 1
            case 0:
                switch(EnemyType)
                {
                    case EnemyType.Small:
                        MasterAudio.PlaySoundAndForget("skyisland_enemy_small_hurt");
                        break;
                    case EnemyType.Medium:
                        MasterAudio.PlaySoundAndForget("skyisland_enemy_medium_hurt");
                        break;
                    case EnemyType.Large:
                        MasterAudio.PlaySoundAndForget("skyisland_enemy_large_hurt");
                        break;
                }

                break;

                //Enemy hurt voice on World 2
            case 1:
                switch (EnemyType)
                {
                    case EnemyType.Small:
                        MasterAudio.PlaySoundAndForget("skykingdom_enemy_small_hurt");
                        break;
                    case EnemyType.Medium:
                        MasterAudio.PlaySoundAndForget("skykingdom_enemy_medium_hurt");
                        break;
                    case EnemyType.Large:
                        MasterAudio.PlaySoundAndForget("skykingdom_enemy_large_hurt");
                        break;
                }

                break;
        }
    }
}
