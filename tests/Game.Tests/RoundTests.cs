using System;
using System.Collections.Generic;
using System.Linq;
using UI.Abstract;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// A round on the stand-in. The animators have no controller here: the steps they decide are played
// by hand (README, "What the engine's animation decides"): the intro's end, the attack state and the clips' events.
static class Round
{
    internal static PlayerBehaviour Player => Singleton<PlayerBehaviour>.Instance;
    internal static GameManager Game => Manager<GameManager>.Instance;
    internal static GameplayPanel Panel => Screen<GameplayScreen>.Instance.gameplayPanel;
    internal static UserDataManager Data => Singleton<UserDataManager>.Instance;
    internal static List<EnemyBehaviour> Enemies => Manager<EnemyManager>.Instance.Enemies.ToList();

    // Saved progress wiped (not the tournament sign-in), signed in to the games service.
    internal static void Prefs(bool tutorialDone = true)
    {
        foreach (string key in ("Coins LifetimeCoins BestScore LifetimeSession OverallResult Unlockables startcoin costumeEquip costumeUnlocked " +
            "dragonEquip dragonUnlocked worldequipped worldunlocked UnlockedWorldNotice UnlockedWorldNoticePayout UnlockedWorldNoticeMainScreen").Split(' '))
            PlayerPrefs.DeleteKey(key);
        TutorialManager.IsTutorialDone = TutorialManager.IsTutorialPayoutDone = tutorialDone;
        PlayerPrefs.SetInt("GooglePlayLogin", 1);
        GameplayScreen.GamesPlayed = 0;
        TournamentManager.IsTournamentMode = false;
        UnityEngine.Random.InitState(7);
    }

    // The startup managers, then GameScene; `data` may change the level data first.
    internal static void Start(Action data = null)
    {
        Play.Start("StartupScene");
        data?.Invoke();
        SceneManager.LoadScene("GameScene");
        Play.Frames(1);
    }

    // What PlayerController.Update does on the animator transition "introDone".
    internal static void EndIntro()
    {
        Player.IsIntroDone = true;
        Screen<TutorialScreen>.Instance.StartTutorial();
        Play.Frames(1);
    }

    // A punch: while the attack state machine holds IsAttacking the press is queued; the attack
    // clip's event OnAttackCompleted starts it.
    internal static void Punch(bool left)
    {
        Player.CharacterAnimator.SetBool("IsAttacking", true);
        if (left) Panel.LeftButtonClick(null); else Panel.RightButtonClick(null);
        Player.CharacterBehaviour.SendMessage("OnAttackCompleted");
        Player.CharacterAnimator.SetBool("IsAttacking", false);
        Play.Seconds(0.3f);
    }

    // An enemy from the spawner, standing `distance` left (or right) of the player; made before
    // the intro ends, while the level spawns none.
    internal static EnemyBehaviour Enemy(bool left = true, float distance = 2.5f)
    {
        EnemySpawnManager spawner = Manager<EnemySpawnManager>.Instance;
        if (left) spawner.LeftSpawn(0, distance); else spawner.RightSpawn(0, distance);
        Play.Frames(1);
        return Enemies.Last();
    }

    // The enemy's attack clip event.
    internal static void Hit(EnemyBehaviour enemy)
    {
        enemy.transform.GetChild(0).SendMessage("AttackPlayer");
        Play.Frames(1);
    }

    internal static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, (System.Reflection.BindingFlags)36).GetValue(o); // a private field

    internal static string Text(object o, string name) => Field<Text>(o, name).text;

    // The popup on show, if any.
    internal static GenericPopupPanel Popup => UnityEngine.Object.FindObjectOfType<GenericPopupPanel>();
}

// Lines the game logs while it runs.
sealed class Logs : IDisposable
{
    internal readonly List<string> Lines = new List<string>();
    readonly Application.LogCallback onLog;
    internal Logs() { onLog = (text, stack, type) => Lines.Add(text); Application.logMessageReceived += onLog; }
    internal bool Has(string part) => Lines.Any(l => l.Contains(part));
    public void Dispose() { Application.logMessageReceived -= onLog; }
}

public class RoundTests
{
    // The main screen's play starts GameScene with its managers, set up from the game
    // config, the equipped costume and the highest unlocked health-recovery tier.
    [Fact]
    public void PlayFromTheMainScreenSetsUpTheRound()
    {
        Round.Prefs();
        PlayerPrefs.SetString("costumeEquip", "honey");
        PlayerPrefs.SetString("Unlockables", "healthrecovery1,healthrecovery2");
        Play.Start("MainScene");
        Play.Seconds(1);
        Screen<UI.MainScreen>.Instance.OnPlayClick();
        Play.Until(() => Play.ActiveScene == "GameScene");
        Play.Frames(2);

        Assert.Equal(4, Round.Player.PlayerHealth);
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<Heart>().Length);
        Assert.Equal(30, Round.Game.ScoreNeedToRecoverHealth);
        Assert.Equal(3.5f, Round.Player.PlayerControl.PlayerRange);
        Assert.Equal(10, Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerMaxAmount);
        Assert.Equal(0.5f, Manager<LevelManager>.Instance.EnemyCoinChance, 3);
        Assert.Equal("0", Round.Panel.coinText.text);
        Assert.Equal("50", Manager<FriendBoosterManager>.Instance.friendBoosters[0].costText.text);
    }

    // Dark doubles the combo multiplier, Honey adds a heart, the highest unlocked tier sets the
    // health-recovery interval (GameConfig: default 50, tiers 40, 30, 25, 20).
    [Theory]
    [InlineData("", "", 3, 1, 50)]
    [InlineData("dark", "healthrecovery1", 3, 2, 40)]
    [InlineData("honey", "healthrecovery3", 4, 1, 25)]
    [InlineData("sunset", "healthrecovery1,healthrecovery4,healthrecovery2", 3, 1, 20)]
    public void CostumeAndTierSetHealthComboAndRecovery(string costume, string tiers, int health, int combo, int interval)
    {
        Round.Prefs();
        PlayerPrefs.SetString("costumeEquip", costume);
        PlayerPrefs.SetString("Unlockables", tiers);
        Round.Start();
        Assert.Equal(health, Round.Game.PlayerMaxHealth);
        Assert.Equal(combo, Round.Game.ComboMultiplier);
        Assert.Equal(interval, Round.Game.DefaultScoreNeedToRecoverHealth);
    }

    // Score, combo and coins on the HUD; a heal each time the score reaches the next
    // threshold, only once for a jump across two.
    [Fact]
    public void ScoreComboCoinsAndHealthRecovery()
    {
        Round.Prefs();
        Round.Start();
        Round.EndIntro();
        GameplayPanel panel = Round.Panel;
        Round.Player.PlayerHealth = 1;
        panel.UpdateScore(49);
        Assert.Equal(1, Round.Player.PlayerHealth);
        panel.UpdateScore(1);
        Assert.Equal("50", Round.Text(panel, "scoreText"));
        Assert.Equal(2, Round.Player.PlayerHealth);
        panel.UpdateScore(110);
        Assert.Equal(3, Round.Player.PlayerHealth);
        Assert.Equal(150, Round.Game.ScoreNeedToRecoverHealth);
        Assert.Equal(160, Round.Data.gameResult.score.amount);

        panel.UpdateCombo(3);
        panel.UpdateCombo(0);
        panel.UpdateCoin(2);
        Assert.Equal("3", Round.Text(panel, "comboText"));
        Assert.Equal(3, Round.Data.gameResult.maxCombo);
        Assert.Equal("2", panel.coinText.text);
        Assert.Equal(2, PlayerPrefs.GetInt("Coins"));
        panel.UpdateScoreMultiplier(3);
        Assert.Equal("3", Round.Field<GameObject>(panel, "scoreMultiplierContainer").transform.GetChildTransform("ScoreMultiplierText").GetComponent<Text>().text);
        Assert.Equal(new Color(1, 1, 0, 1), Round.Field<Text>(panel, "scoreText").color);
    }

    // In the first world, the overall score (saved) reaching scoreToGetKey (500) gives the Sky
    // Kingdom key, with the notice, the achievement and the world notices.
    [Theory]
    [InlineData(490, "", 10, true)]
    [InlineData(480, "", 10, false)]
    [InlineData(490, "skykingdom", 10, false)]
    public void SkyKingdomKeyAtTheOverallScore(int overall, string world, int score, bool key)
    {
        Round.Prefs();
        PlayerPrefs.SetString("OverallResult", "{\"kills\":0,\"score\":" + overall + "}");
        PlayerPrefs.SetString("worldequipped", world);
        using (var logs = new Logs())
        {
            Round.Start();
            Round.EndIntro();
            Round.Panel.UpdateScore(score);
            Assert.Equal(key, SaveCore.GetUnlockables().IsUnlocked("skykingdomkey"));
            Assert.Equal(key, EventsManager.UnlockedWorldNoticePayout && EventsManager.UnlockedWorldNoticeMainScreen);
            Assert.Equal(key, Manager<GameNotif>.Instance.gameNotifText.text == "YOU GOT THE KEY FOR SKY KINGDOM WORLD");
            Assert.Equal(key, logs.Has("YOUR_ACHIEVEMENT_ID"));
            Assert.Equal(world == "" ? overall + score : overall, SaveCore.GetOverallResult().score);
        }
    }

    // A punch kills an enemy in reach (score, combo, kill, power); it falls back to its pool,
    // whose copies the level's spawns reuse.
    [Fact]
    public void EnemiesSpawnAreKilledAndReturnToTheirPool()
    {
        Round.Prefs();
        Round.Start();
        EnemyBehaviour enemy = Round.Enemy();
        Round.EndIntro();
        Round.Punch(left: true);
        Assert.True(enemy.IsDead);
        Assert.DoesNotContain(enemy, Round.Enemies);
        Assert.Equal("1", Round.Text(Round.Panel, "scoreText"));
        Assert.Equal(1, Round.Data.gameResult.kills);
        Assert.Equal(1, Round.Game.ComboCounter);
        Assert.Equal(1, Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount);

        Play.Seconds(3);
        Assert.False(enemy.gameObject.activeSelf);
        Transform pool = enemy.transform.parent;
        Assert.Equal("SmallEnemy Pool", pool.name);
        Assert.Contains(Round.Enemies, e => e.name.StartsWith("Sky Islands Small") && e.transform.parent == pool);
        Assert.Equal(10, pool.childCount);
    }

    // A kill drops a coin with the level's enemyCoinChance (percent), two under More Coins.
    [Theory]
    [InlineData(100, false, 1)]
    [InlineData(100, true, 2)]
    [InlineData(0, false, 0)]
    public void KillDropsCoinsByTheLevelChance(int chance, bool doubleCoin, int coins)
    {
        Round.Prefs();
        Round.Start(() => Singleton<WorldManager>.Instance.CurrentWorld.levels[0].enemyCoinChance = chance);
        Round.Enemy();
        Round.EndIntro();
        Round.Game.IsDoubleCoin = doubleCoin;
        Round.Punch(left: true);
        Play.Seconds(0.5f);
        Assert.Equal(coins, Round.Data.gameResult.coin.amount);
        Assert.Equal(coins, PlayerPrefs.GetInt("Coins"));
    }

    // An enemy's hit costs a heart and the combo; a shield takes one hit instead.
    [Theory]
    [InlineData(false, 2)]
    [InlineData(true, 3)]
    public void EnemyHitHurtsUnlessShielded(bool shield, int health)
    {
        Round.Prefs();
        Round.Start();
        EnemyBehaviour enemy = Round.Enemy();
        Round.EndIntro();
        Round.Game.HasShield = shield;
        Round.Game.ComboCounter = 5;
        Round.Hit(enemy);
        Assert.Equal(health, Round.Player.PlayerHealth);
        Assert.Equal(shield ? 5 : 0, Round.Game.ComboCounter);
        Assert.False(Round.Game.HasShield);
    }

    // The level's timer runs out; the next level starts only once the field is empty.
    [Theory]
    [InlineData(false, 2)]
    [InlineData(true, 1)]
    public void NextLevelWaitsForAnEmptyField(bool enemyLeft, int level)
    {
        Round.Prefs();
        Round.Start(() => Singleton<WorldManager>.Instance.CurrentWorld.levels[0].timeToNextLevel = 0.01f);
        if (enemyLeft) Round.Enemy(distance: 1.5f);
        Play.Frames(3);
        Assert.Equal(level, Manager<LevelManager>.Instance.CurrentLevelID);
        Assert.Equal(enemyLeft, Manager<LevelManager>.Instance.IsWaitingForNextLevel);
        Assert.Equal(Singleton<WorldManager>.Instance.CurrentWorld.levels[level - 1].enemySpeed, Manager<EnemyManager>.Instance.Speed);
    }

    // Kills fill the sky dragon power; the full power casts the equipped dragon, the player
    // jumps out, and on landing every enemy near him dies.
    [Fact]
    public void SkyDragonPowerFillsAndCasts()
    {
        Round.Prefs();
        PlayerPrefs.SetString("dragonEquip", "firebreath");
        Round.Start();
        Round.Enemy();
        EnemyBehaviour near = Round.Enemy(left: false, distance: 4);
        Round.EndIntro();
        SkyDragonPowerManager power = Manager<SkyDragonPowerManager>.Instance;
        Button button = Singleton<SkyDragonPanel>.Instance.skyDragonButton;
        power.SkyDragonPowerAmount = 9;
        Assert.False(button.interactable);
        Round.Punch(left: true);
        Assert.True(button.interactable);

        button.onClick.Invoke();
        GameObject dragon = GameObject.FindGameObjectWithTag("SkyDragon");
        Assert.True(dragon.activeSelf && dragon.GetComponent<Animator>().GetBool("Flame") && Round.Player.IsJumpedOut);
        Assert.Equal(0, power.SkyDragonPowerAmount);

        dragon.SendMessage("PowerOff");                      // the dragon clip's event
        Round.Player.CharacterBehaviour.SendMessage("Land");  // the landing clip's event
        Play.Frames(1);
        Assert.True(near.IsDead);
        Assert.Equal(2, Round.Data.gameResult.score.amount);
    }

    // The equipped dragon picks the power: the animator flag of that name, and the type enemies read.
    [Theory]
    [InlineData("", "TailSwipe")]
    [InlineData("dragonroar", "Roar")]
    [InlineData("wingblast", "WingBlast")]
    public void EquippedDragonPicksThePower(string code, string flag)
    {
        Round.Prefs();
        PlayerPrefs.SetString("dragonEquip", code);
        Round.Start();
        Manager<SkyDragonPowerManager>.Instance.SetSkyDragonPower();
        Assert.True(GameObject.FindGameObjectWithTag("SkyDragon").GetComponent<Animator>().GetBool(flag));
        Assert.Equal(flag, Manager<SkyDragonPowerManager>.Instance.skyDragonPowerType.ToString());
    }

    // Friend boosters cost coins and cool down; each works only when it changes something, and
    // only with the coins.
    [Theory]
    [InlineData(FriendBoosterType.MoreHealth, 200, 150)]
    [InlineData(FriendBoosterType.MoreCoins, 200, 100)]
    [InlineData(FriendBoosterType.Shield, 200, 125)]
    [InlineData(FriendBoosterType.FullPower, 200, 100)]
    [InlineData(FriendBoosterType.Shield, 74, 74)]
    public void FriendBoostersBuyTheirEffect(FriendBoosterType type, int coins, int left)
    {
        Round.Prefs();
        PlayerPrefs.SetInt("Coins", coins);
        Round.Start();
        Round.EndIntro();
        Round.Player.PlayerHealth = 2;
        FriendBoosterManager.FriendBoosters booster = Manager<FriendBoosterManager>.Instance.friendBoosters.First(b => b.boosterType == type);
        booster.boosterButton.onClick.Invoke();               // cooling down since the start
        Assert.Equal(coins, Round.Data.Coin);
        Play.Seconds(1.1f);

        booster.boosterButton.onClick.Invoke();
        bool bought = coins != left;
        Assert.Equal(left, Round.Data.Coin);
        Assert.Equal(left.ToString(), Round.Panel.coinText.text);
        Assert.Equal(bought, booster.IsOnCooldown && !booster.boosterButton.interactable);
        Assert.Equal(bought ? type : FriendBoosterType.None, Round.Player.PlayerHealth == 3 ? FriendBoosterType.MoreHealth : Round.Game.IsDoubleCoin ? FriendBoosterType.MoreCoins
            : Round.Game.HasShield ? FriendBoosterType.Shield : Singleton<SkyDragonPanel>.Instance.skyDragonButton.interactable ? FriendBoosterType.FullPower : FriendBoosterType.None);

        Play.Seconds(type == FriendBoosterType.MoreCoins ? 61 : 1.1f);   // cooled down; More Coins lasts 60 s
        Assert.False(Round.Game.IsDoubleCoin);
        booster.boosterButton.onClick.Invoke();
        Assert.Equal(type == FriendBoosterType.MoreCoins && bought ? 0 : left, Round.Data.Coin); // the others have nothing more to give
    }

    // Escape pauses the round; Escape again counts 3 seconds down and goes on; the pause
    // panel's exit leaves for the main screen when the score is zero.
    [Fact]
    public void PauseContinueAndExit()
    {
        Round.Prefs();
        Round.Start();
        Round.EndIntro();
        GameplayScreen screen = Screen<GameplayScreen>.Instance;
        Engine.PressKey(KeyCode.Escape);
        Play.Frames(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(screen.pausePanel.gameObject.activeSelf);

        Engine.PressKey(KeyCode.Escape);
        Play.Frames(1);
        Assert.Equal("3", Round.Text(Screen<ContinuePanel>.Instance, "countdownText"));
        Play.Seconds(2);
        Assert.Equal(0f, Time.timeScale);
        Play.Seconds(1.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(screen.pausePanel.gameObject.activeSelf);

        screen.OnPauseWithAds();
        screen.pausePanel.Exit();
        Play.Until(() => Play.ActiveScene == "MainScene");
    }

    // Retry from the pause panel plays the round again from the start.
    [Fact]
    public void RetryStartsTheRoundAgain()
    {
        Round.Prefs();
        Round.Start();
        Round.EndIntro();
        Round.Panel.UpdateScore(5);
        GameManager first = Round.Game;
        Screen<GameplayScreen>.Instance.OnPauseWithAds();
        Screen<GameplayScreen>.Instance.pausePanel.Retry();
        Play.Until(() => Play.ActiveScene == "GameScene" && Round.Game != first);
        Play.Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, Round.Game.ScoreCounter);
        Assert.Equal(0, Round.Data.gameResult.score.amount);
    }

    // Death offers a revive by video while revives are left (reviveCount 1); then, or when the
    // revive timer runs out, the game ends: the payout with a score, else the main screen.
    [Theory]
    [InlineData(true, 1, "PayoutScene")]
    [InlineData(false, 1, "PayoutScene")]
    [InlineData(false, 0, "MainScene")]
    public void DeathRevivesByVideoThenGameOver(bool revive, int score, string scene)
    {
        Round.Prefs();
        Round.Start();
        EnemyBehaviour enemy = Round.Enemy();
        Round.EndIntro();
        Round.Panel.UpdateScore(score);
        for (int i = 0; i < 3; i++) { Round.Hit(enemy); Play.Seconds(0.8f); }
        Assert.True(Round.Player.CharacterAnimator.GetBool("Death"));
        Play.Seconds(4);                                      // 2 s of slow motion
        RevivePanel panel = Screen<RevivePanel>.Instance;
        Assert.True(panel.GetComponentInChildren<Canvas>(true).gameObject.activeSelf);
        Assert.Matches(@"^Revive \( [1-5] secs?\)$", panel.reviveText.text);
        if (revive)
        {
            panel.reviveButton.onClick.Invoke();
            Play.Frames(2);
            Assert.Equal(1, Round.Player.PlayerHealth);
            Assert.False(Round.Player.CharacterAnimator.GetBool("Death"));
            Round.Hit(enemy);
        }
        Play.Until(() =>
        {
            Assert.False(revive && panel != null && panel.GetComponentInChildren<Canvas>(true).gameObject.activeSelf); // no second revive
            return Play.ActiveScene == scene;
        });
    }

    // Revive accepted with no rewarded video: a ready interstitial, then a video that turns up
    // after it, revive the player and the game goes on; with no ad at all the game ends.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ReviveWithNoVideoGoesThroughAnInterstitialOrEndsTheGame(bool interstitial)
    {
        Round.Prefs();
        Round.Start();
        EnemyBehaviour enemy = Round.Enemy();
        Round.EndIntro();
        for (int i = 0; i < 3; i++) { Round.Hit(enemy); Play.Seconds(0.8f); }
        Play.Seconds(4);
        BeltarixUnityWrapper.NAZARASDK.Mediation.init(null, null, interstitial ? new BeltarixUnityWrapper.InterstitialCallback() : null);
        Screen<RevivePanel>.Instance.reviveButton.onClick.Invoke();
        BeltarixUnityWrapper.NAZARASDK.Mediation.init(null, new BeltarixUnityWrapper.VideoCallback(), new BeltarixUnityWrapper.InterstitialCallback());
        if (interstitial)
        {
            Play.Seconds(8);
            Assert.Equal("GameScene", Play.ActiveScene);
            Assert.Equal(1, Round.Player.PlayerHealth);
        }
        else
            Play.Until(() => Play.ActiveScene == "MainScene");
    }

    // A second InitializeHealth starts the hearts afresh: only the new, shown hearts are kept.
    [Fact]
    public void HealthInitializedAgainKeepsOnlyTheNewHearts()
    {
        Round.Prefs();
        Round.Start();
        Round.Panel.InitializeHealth(3);
        List<Heart> hearts = Round.Field<List<Heart>>(Round.Panel, "hearts");
        Assert.Equal(3, hearts.Count);
        Assert.All(hearts, h => Assert.True(h.gameObject.activeInHierarchy));
    }

    // Every second game over shows an ad: a video, next time an interstitial.
    [Fact]
    public void EverySecondGameOverShowsAnAd()
    {
        Round.Prefs();
        foreach (string counter in new[] { "swapCounter", "gamesPlayedForAds" })
            typeof(GameplayScreen).GetField(counter, (System.Reflection.BindingFlags)40).SetValue(null, 0); // private static
        Round.Start();
        var shown = new List<string>();
        for (int i = 0; i < 4; i++)
        {
            using (var logs = new Logs())
            {
                Screen<GameplayScreen>.Instance.GameOver(5f);
                Play.Frames(2);
                shown.Add(logs.Has("showing a video") ? "video" : logs.Has("showing an interstitial") ? "interstitial" : "-");
            }
        }
        Assert.Equal(new[] { "-", "video", "-", "interstitial" }, shown);
    }
}
