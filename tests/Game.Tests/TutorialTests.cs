using System.Collections.Generic;
using System.Linq;
using UI.Abstract;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    // The first round plays the tutorial after the intro, step by step (the next button,
    // punches, the enemy's hit, Full Power, the sky dragon, the pause), then keeps it done: the
    // next round has no tutorial and its level spawns enemies.
    [Fact]
    public void FirstRoundPlaysTheTutorialOnce()
    {
        Round.Prefs(tutorialDone: false);
        Round.Start();
        Round.EndIntro();
        TutorialScreen tutorial = Screen<TutorialScreen>.Instance;
        Assert.True(tutorial.tutorialPanel.activeSelf && tutorial.tutorialHolders[0].activeSelf && tutorial.nextTutorialButton.activeSelf);
        Assert.True(Manager<TutorialManager>.Instance.IsStopEnemy);

        var steps = new List<int>();
        for (int i = 0; i < 60 && !TutorialManager.IsTutorialDone; i++)
        {
            int step = tutorial.CurrentTutorialIndex;
            if (!steps.Contains(step)) steps.Add(step);
            if (tutorial.nextTutorialButton.activeSelf) tutorial.NextTutorial();
            else if (step == 3 || step == 6 || step == 12) Round.Punch(left: step != 3);
            else if (step == 10 && tutorial.tutorialHolders[10].activeSelf)
            {
                Transform enemy = Round.Player.PlayerControl.LeftRangeProperties.EnemyTargetTransform;
                Round.Punch(left: false);                                   // a miss: the enemy strikes back
                Play.Seconds(0.5f);
                Round.Hit(enemy.GetComponent<EnemyBehaviour>());
            }
            else if (step == 14) Manager<FriendBoosterManager>.Instance.friendBoosters.First(b => b.boosterType == FriendBoosterType.FullPower).boosterButton.onClick.Invoke();
            else if (step == 15 && tutorial.tutorialHolders[15].activeSelf)
            {
                Singleton<SkyDragonPanel>.Instance.skyDragonButton.onClick.Invoke();
                GameObject.FindGameObjectWithTag("SkyDragon").SendMessage("PowerOff"); // the dragon clip's event
            }
            else if (step == 16 && !Screen<GameplayScreen>.Instance.pausePanel.gameObject.activeSelf)
            {
                Screen<GameplayScreen>.Instance.OnPauseWithAds();
                Screen<GameplayScreen>.Instance.OnContinueClick();
                Play.Seconds(3.2f);
            }
            Play.Seconds(1);
        }

        Assert.True(TutorialManager.IsTutorialDone);
        Assert.Equal(Enumerable.Range(0, tutorial.tutorialHolders.Length), steps);
        Assert.Equal(3, Round.Data.gameResult.kills);
        Assert.Equal(3, Round.Player.PlayerHealth);                          // the hit's heart given back
        Assert.All(Manager<FriendBoosterManager>.Instance.friendBoosters, b => Assert.True(b.boosterButton.interactable));

        PlayerPrefs.Reload();
        Assert.Equal(1, PlayerPrefs.GetInt("IsTutorialDone"));
        Round.Start();
        Round.EndIntro();
        Play.Seconds(3);
        Assert.DoesNotContain(Screen<TutorialScreen>.Instance.tutorialHolders, h => h.activeSelf);
        Assert.NotEmpty(Round.Enemies);
    }

    // A miss in the tutorial with no enemy in the left range: no enemy to strike back, and nothing
    // thrown; the tutorial goes on.
    [Fact]
    public void TutorialMissWithNoEnemyOnTheLeft()
    {
        Round.Prefs(tutorialDone: false);
        Round.Start();
        Round.EndIntro();
        TutorialScreen tutorial = Screen<TutorialScreen>.Instance;
        for (int i = 0; i < 20 && tutorial.CurrentTutorialIndex < 4; i++)
        {
            if (tutorial.nextTutorialButton.activeSelf) tutorial.NextTutorial();
            else if (tutorial.CurrentTutorialIndex == 3) Round.Punch(left: false);
            Play.Seconds(1);
        }
        Assert.Null(Round.Player.PlayerControl.LeftRangeProperties.EnemyTargetTransform);
        using (var logs = new Logs())
        {
            Round.Punch(left: false);                                       // step 4: nothing on the right
            Play.Seconds(1);
            Assert.False(logs.Has("Exception"));
        }
        Assert.Equal(5, tutorial.CurrentTutorialIndex);
    }

    // The main screen asks to play the tutorial: SKIP marks it and its payout done; YES plays it.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MainScreenOffersToSkipTheTutorial(bool skip)
    {
        Round.Prefs(tutorialDone: false);
        Play.Start("MainScene");
        Play.Until(() => Round.Popup != null && Round.Popup.titleText.text == "PLAY TUTORIAL?");
        Assert.Equal("SKIP", Round.Popup.okText.text);
        Assert.Equal("YES", Round.Popup.cancelText.text);
        if (skip) Round.Popup.OnOkClick(); else Round.Popup.Close();
        Play.Seconds(2);

        Assert.Equal(skip, TutorialManager.IsTutorialDone && TutorialManager.IsTutorialPayoutDone);
        Assert.Equal(skip ? "MainScene" : "GameScene", Play.ActiveScene);
    }

    // Until its steps ask for them, the tutorial holds back the level's enemies, the pause, slow
    // motion, the boosters and the sky dragon.
    [Fact]
    public void TutorialHoldsTheRoundBack()
    {
        Round.Prefs(tutorialDone: false);
        PlayerPrefs.SetInt("Coins", 500);
        Round.Start();
        Round.EndIntro();
        Play.Seconds(3);
        Assert.Empty(Round.Enemies);
        Assert.Equal(1, Manager<LevelManager>.Instance.CurrentLevelID);

        Engine.PressKey(KeyCode.Escape);
        Play.Frames(1);
        Screen<GameplayScreen>.Instance.OnPauseWithAds();
        Assert.False(Screen<GameplayScreen>.Instance.pausePanel.gameObject.activeSelf);
        Manager<TimeManager>.Instance.DoSlowMotion();
        Assert.Equal(1f, Time.timeScale);

        foreach (FriendBoosterManager.FriendBoosters booster in Manager<FriendBoosterManager>.Instance.friendBoosters)
        {
            Assert.False(booster.boosterButton.interactable);
            Manager<FriendBoosterManager>.Instance.ActivateFriendBooster(booster);
        }
        Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount = 10;
        Singleton<SkyDragonPanel>.Instance.ActivateSkyDragonPower();
        Assert.Equal(500, Round.Data.Coin);
        Assert.False(Round.Player.IsJumpedOut);
        Assert.Equal(0, Screen<TutorialScreen>.Instance.CurrentTutorialIndex);
    }

    // TutorialBoosterScreen: on the booster screen during the tutorial, the navigation bar's coin
    // buttons are off.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BoosterScreenLocksCoinButtonsDuringTheTutorial(bool done)
    {
        Round.Prefs(tutorialDone: done);
        Play.Start("BoosterScene");
        NavigationPanel nav = Object.FindObjectOfType<NavigationPanel>();
        Assert.Equal(done, nav.coinText.transform.parent.GetComponent<Button>().interactable);
        Assert.Equal(done, nav.freeCoinButton.GetComponent<Button>().interactable);
    }
}
