/*
 * Sets up a round. Awake loads the game config from Resources and finds the player. Start derives
 * max health, range, combo multiplier, coin chance and power values, adding the equipped costume's
 * bonus. It then initializes the player, level, camera, spawner and power systems in a fixed
 * order, and picks the score interval for health recovery from the highest unlocked upgrade tier.
 * ScoreCounter's setter grants one health each time the score reaches the next threshold.
 */
using UI.Abstract;
using UnityEngine;

public class GameManager : Manager<GameManager>
{
    internal int PlayerMaxHealth { get; set; }
    internal float PlayerRange { get; private set; }
    internal GameConfig GameConfig { get { return gameConfig; } }
    internal int ScoreCounter
    {
        get { return scoreCounter; }
        set
        {
            scoreCounter = value;

            // Each heal raises the threshold by the default interval: with an interval of 50,
            // reaching 50 heals and the next heal needs 100. A single jump across two thresholds
            // heals only once.
            if (scoreCounter > 0 && scoreCounter >= ScoreNeedToRecoverHealth)
            {
                Screen<GameplayScreen>.Instance.gameplayPanel.AddHealth(playerControl.PlayerBehaviour.PlayerHealth);
                playerControl.PlayerBehaviour.PlayerHealth++;
                ScoreNeedToRecoverHealth += DefaultScoreNeedToRecoverHealth;
            }
        }
    }

    internal int ComboCounter { get; set; }
    internal int DefaultScoreNeedToRecoverHealth { get; private set; }
    internal int ScoreNeedToRecoverHealth { get; private set; }
    internal int ComboMultiplier { get; set; }
    internal float CoinChanceMultiplier { get; set; }
    internal bool IsDoubleCoin { get; set; }
    internal int SkyDragonPowerGainPerHit { get; set; }
    internal bool HasShield { get; set; }

    private GameConfig gameConfig;
    private PlayerController playerControl;
    private int scoreCounter;

    private void Awake()
    {
        gameConfig = Resources.Load("Data/Game Config/GameConfig", typeof(GameConfig)) as GameConfig;
        // The scene needs an object tagged Player that carries a PlayerController.
        playerControl = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    private void Start()
    {
        Screen<GameplayScreen>.Instance.gameplayPanel.ResetData();

        PlayerMaxHealth = gameConfig.maxHealth;
        PlayerRange = gameConfig.playerRange;

        ComboMultiplier = 1;
        // Dark doubles the combo multiplier and Honey adds one max health; the other costumes
        // change nothing here.
        switch (Manager<CostumeSwapper>.Instance.equippedCostume)
        {
            case EquippedCostume.Normal:
                break;
            case EquippedCostume.Dark:
                ComboMultiplier = 2;
                break;
            case EquippedCostume.Honey:
                PlayerMaxHealth += 1;
                break;
            case EquippedCostume.Hyacinth:
                break;
            case EquippedCostume.Sunset:
                break;
            case EquippedCostume.Light:
                break;
            default:
                break;
        }
        CoinChanceMultiplier = gameConfig.coinChanceMultiplier;

        // The power maximum is set before SkyDragonPowerManager.Initialize runs below.
        Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerMaxAmount = gameConfig.skyDragonPowerMaxAmount;
        SkyDragonPowerGainPerHit = gameConfig.skyDragonPowerGainPerHit;

        HasShield = false;

        playerControl.Initialize();
        Manager<LevelManager>.Instance.Initialize();
        Manager<CameraController>.Instance.Initialize();
        Manager<EnemySpawnManager>.Instance.Initialize();
        Manager<SkyDragonPowerManager>.Instance.Initialize();
        Singleton<SkyDragonPanel>.Instance.Initialize();

        // Base interval kept when no recovery upgrade is unlocked.
        DefaultScoreNeedToRecoverHealth = gameConfig.defaultScoreNeedToRecoverHealth;

        // The highest unlocked tier wins. With tiers 3 and 4 unlocked, only the last branch
        // matches and scoreNeedToRecoverHealth4 is used. With none unlocked, the config default
        // stays.
        if (Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("healthrecovery1")
            && !Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("healthrecovery2")
            && !Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("healthrecovery3")
            && !Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("healthrecovery4"))
        {
            DefaultScoreNeedToRecoverHealth = gameConfig.scoreNeedToRecoverHealth1;
        }
        else if (Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("healthrecovery2")
            && !Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("healthrecovery3")
            && !Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("healthrecovery4"))
        {
            DefaultScoreNeedToRecoverHealth = gameConfig.scoreNeedToRecoverHealth2;
        }
        else if (Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("healthrecovery3")
            && !Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("healthrecovery4"))
        {
            DefaultScoreNeedToRecoverHealth = gameConfig.scoreNeedToRecoverHealth3;
        }
        else if (Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("healthrecovery4"))
        {
            DefaultScoreNeedToRecoverHealth = gameConfig.scoreNeedToRecoverHealth4;
        }

        // The first heal threshold equals one interval, counted from a score of zero.
        ScoreNeedToRecoverHealth = DefaultScoreNeedToRecoverHealth;

        // Bring up Game Camera
        Manager<CameraController>.Instance.EnableWorldUICamera(false);
        Manager<CameraController>.Instance.ChangeFov(40f, 0);
        Manager<CameraController>.Instance.ChangeFov(20f, 4f);
    }
}
