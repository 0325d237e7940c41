/*
 * Holds the player's health, status flags and character-model references, and turns damage, death,
 * revival, jump-out and landing into animator triggers, camera changes and UI updates.
 * PlayerController reads and writes the timers and flags kept here (AttackCooldown, StunTime,
 * IsHurt, IsAttackMissed, IsIntroDone) every frame. Initialize must run before any damage or
 * rotation call, because it resolves the character transform and animator. At death the game
 * either ends or, while revives remain, offers a revive that restores one health point.
 */
using System.Collections;
using UI.Abstract;
using UnityEngine;
using UnityEngine.UI;

public class PlayerBehaviour : Singleton<PlayerBehaviour>
{
    #region Properties

    [SerializeField] CameraShakeManager.ShakeProperties enemyHitShakeProperties;

    internal PlayerController PlayerControl { get; private set; }
    internal CharacterBehaviour CharacterBehaviour { get; set; }
    internal Animator CharacterAnimator { get; set; }
    internal CharacterRotation CharacterRotations { get; private set; }

    private Transform characterTransform;
    internal CharacterDirection characterDirection = CharacterDirection.Front;

    private int health;

    /// <summary>
    /// The setter starts death as soon as the value is zero or below, clamping it to zero first,
    /// and then caps it at the configured maximum; with a maximum of 3, a value of 2 minus 3 stores
    /// 0 and calls PlayerDeath, while 5 stores 3. Because PlayerDeath runs inside the setter, every
    /// non-positive assignment calls it again.
    /// </summary>
    internal int PlayerHealth
    {
        get => health;
        set
        {
            health = value;
            if (health <= 0)
            {
                health = 0;
                PlayerDeath ();
            }

            if (health > Manager<GameManager>.Instance.PlayerMaxHealth)
                health = Manager<GameManager>.Instance.PlayerMaxHealth;
        }
    }

    internal enum CharacterDirection
    {
        Front = 0,
        Left = 1,
        Right = 2
    }

    internal struct CharacterRotation
    {
        internal Vector3 front, left, right;

        public CharacterRotation(Vector3 front, Vector3 left, Vector3 right)
        {
            this.front = front;
            this.left = left;
            this.right = right;
        }
    }

    internal float AttackCooldown { get; set; }
    internal float StunTime { get; set; }

    internal bool IsHurt { get; set; }
    internal bool IsJumpedOut { get; set; }
    internal bool IsIntroDone { get; set; }
    internal bool IsAttackMissed { get; set; }
    internal bool HadAttackMissed { get; set; }

    public int ReviveUsed { get; set; } = 0;

    #endregion

    #region Unity Functions

    void Awake()
    {
        PlayerControl = GetComponent<PlayerController> ();
        // These are Euler Y angles for the character model: front 150, left 240 and right 60
        // degrees.
        CharacterRotations = new CharacterRotation (new Vector3 (0, 150f, 0), new Vector3 (0, 240f, 0),
            new Vector3 (0, 60f, 0));
    }

    #endregion

    #region Custom Functions

    internal void Initialize()
    {
        PlayerHealth = Manager<GameManager>.Instance.PlayerMaxHealth;
        Screen<GameplayScreen>.Instance.gameplayPanel.InitializeHealth (PlayerHealth);

        // The character model must be child 0 of the player transform; its CharacterBehaviour
        // supplies the animator used by every other method.
        characterTransform = PlayerControl.PlayerTransform.GetChild (0);
        CharacterBehaviour = characterTransform.GetComponent<CharacterBehaviour> ();

        characterDirection = CharacterDirection.Front;
        SetPlayerRotation (CharacterRotations.right);

        // Cleared so that PlayerController.Update waits for the introDone transition before input
        // is accepted.
        IsIntroDone = false;

        CharacterAnimator = CharacterBehaviour.CharacterAnimator;
        CharacterAnimator.SetTrigger ("DoIntro");
    }

    internal void SetPlayerRotation(Vector3 targetEulerAngle) => characterTransform.eulerAngles = targetEulerAngle;

    internal void TakeDamage(int damageTaken)
    {
        // The order of checks matters: a player in the jump state takes no damage, a shield
        // absorbs exactly one hit without touching health, and a dead player ignores further
        // damage.
        if (CharacterAnimator.GetCurrentAnimatorStateInfo (0).IsName ("jump")) return;
        if (Manager<GameManager>.Instance.HasShield)
        {
            Manager<GameManager>.Instance.HasShield = false;
            PlayerControl.shieldParticle.SetActive (Manager<GameManager>.Instance.HasShield);
            return;
        }

        if (CharacterAnimator.GetBool ("Death")) return;

        // Because this goes through the setter, a lethal hit runs PlayerDeath before the health
        // bar and combo are updated.
        PlayerHealth -= damageTaken;
        Screen<GameplayScreen>.Instance.gameplayPanel.ReduceHealth (PlayerHealth);

        Screen<GameplayScreen>.Instance.gameplayPanel.UpdateCombo (Manager<GameManager>.Instance.ComboCounter = 0);

        CharacterAnimator.SetTrigger ("Hit");

        // PlayerController.Update counts StunTime down; while IsHurt is true, punch input is
        // queued instead of performed.
        StunTime = 0.75f;
        IsHurt = true;

        Manager<CameraShakeManager>.Instance.StartShake (enemyHitShakeProperties);

        // Resets both sides to the base range, undoing any widening from DynamicRange.
        PlayerControl.RightRangeProperties.Range = PlayerControl.PlayerRange;
        PlayerControl.LeftRangeProperties.Range = PlayerControl.PlayerRange;

        Manager<CameraController>.Instance.EnableWorldUICamera (false);
    }

    void PlayerDeath()
    {
        CharacterAnimator.SetBool ("Death", true);
        Singleton<SkyDragonPanel>.Instance.skyDragonButton.interactable = false;
        Manager<TimeManager>.Instance.DoSlowMotion (0.01f);

        // ReviveUsed counts the revives already granted; with reviveCount 1, the first death
        // offers a revive after two seconds and the second goes straight to game over.
        if (ReviveUsed < Manager<GameManager>.Instance.GameConfig.reviveCount)
        {
            StartCoroutine (Dying ());
        }
        else
        {
            Screen<GameplayScreen>.Instance.GameOver (2f, "PlayerDeath");
        }
    }

    IEnumerator Dying()
    {
        yield return new WaitForSeconds (2f);
        Screen<GameplayScreen>.Instance.ShowReviveOption (Revive);
    }

    void Revive()
    {
        AnalyticsData.SendPlayAnalytics (true, TournamentManager.IsTournamentMode,
            FriendBoosterType.None);
        Screen<GameplayScreen>.Instance.isIgnoreAutoPause = false;
        Manager<TimeManager>.Instance.isIgnoreInvokeSlow = false;

        ReviveUsed++;
        // PlayerControl.HasLanded stays true for the one second that Reviving waits, then Revived
        // clears it.
        PlayerControl.HasLanded = true;
        // Rebind resets the animator parameters, which clears the Death bool that TakeDamage and
        // PlayerController check.
        CharacterAnimator.Rebind();
        Singleton<SkyDragonPanel>.Instance.skyDragonButton.interactable = true;
        Screen<GameplayScreen>.Instance.gameplayPanel.AddHealth (0);
        PlayerHealth = 1;

        IsHurt = false;

        Manager<CameraController>.Instance.EnableWorldUICamera (true);

        PlayerControl.ClearDirectionQueue();
        StartCoroutine (Reviving());
    }

    public IEnumerator Reviving()
    {
        yield return new WaitForSeconds (1f);

        Revived();
    }

    void Revived()
    {
        PlayerControl.HasLanded = false;
    }

    internal void PlayerJumpOut()
    {
        // IsJumpedOut marks the span until PlayerGoBack, which also reverts the camera offset and
        // FOV set here.
        IsJumpedOut = true;
        PlayerControl.shieldParticle.SetActive(false);
        CharacterAnimator.SetTrigger("JumpOut");
        // Fix blurry animations by making sure that the world ui canvas is set to false.
        Manager<CameraController>.Instance.EnableWorldUICamera(false);
        Manager<CameraController>.Instance.ChangeOffsetY(-0.6f, 50f);
        Manager<CameraController>.Instance.ChangeFov(50, 2);
    }

    internal void PlayerGoBack()
    {
        // At tutorial step 15 only, the tutorial advances 1.5 seconds after landing and its next
        // button is hidden.
        if (Screen<TutorialScreen>.Instance.CurrentTutorialIndex == 15)
        {
            StartCoroutine(WaitForPlayerToLand());
        }
        IsJumpedOut = false;
        CharacterAnimator.SetTrigger("Land");
        Manager<CameraController>.Instance.ChangeOffsetY(-0.3f, 40f);
        Manager<CameraController>.Instance.ChangeFov(20, 2);
    }
    
    IEnumerator WaitForPlayerToLand() {
        yield return new WaitForSeconds(1.5f);
        Screen<TutorialScreen>.Instance.NextTutorial();
        Screen<TutorialScreen>.Instance.nextTutorialButton.SetActive(false);
    }
    #endregion
}
