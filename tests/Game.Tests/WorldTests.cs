/*
 * Tests the world selection screen: unlocking a world with its key and coins, refusals when either
 * is missing, and key presses that must change nothing. Each test first calls OpenWorlds, which
 * writes the coins, the unlockables string and the overall score to PlayerPrefs and only then
 * opens the world selection scene from the main screen. World then looks up the button for a world
 * code, and its cost and progression texts, the unlock panels and PlayerPrefs are checked after
 * each click.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : NewPlayer
{
    /// <summary>
    /// Single throws if no button or more than one button has this code, so a missing or duplicated
    /// world fails the test.
    /// </summary>
    static WorldSelectButton World(string code)
    {
        return Object.FindObjectsOfType<WorldSelectButton>().Single(w => w.config.code == code);
    }

    static void OpenWorlds(int coins, string unlockables, int overallScore)
    {
        Returning(coins);
        PlayerPrefs.SetString("Unlockables", unlockables);
        // The score is written as JSON; for example, 600 gives {"kills":0,"score":600}.
        PlayerPrefs.SetString("OverallResult", "{\"kills\":0,\"score\":" + overallScore + "}");
        Go(Main().OnWorldSelectionClick, "WorldSelectionScene");
    }

    [Fact]
    public void AWorldIsUnlockedWithItsKeyAndCoinsThenSelected()
    {
        // 1500 coins and the key: the unlock costs 1000, which leaves the 500 checked after OK.
        OpenWorlds(1500, "skykingdomkey", 600);
        Assert.Equal("ACTIVE", World("skyislands").costText.text);
        Assert.Equal("UNLOCK", World("skykingdom").costText.text);
        Assert.Equal("KEY OBTAINED", World("skykingdom").progressionText.text);

        Click(World("skykingdom"));
        Assert.True(UnlockWorldPanel.Instance.holder.activeSelf);
        Assert.Equal("UNLOCK FOR 1000", UnlockWorldPanel.Instance.okText.text);
        UnlockWorldPanel.Instance.OnOkClick();
        Assert.Equal(500, Coins);
        Assert.Equal("UNLOCKING WORLD...", UnlockedWorldPanel.Instance.messageText.text);
        Assert.Equal("SELECT", World("skykingdom").costText.text);
        UnlockedWorldPanel.Instance.Close();   // closed at once, then the clip shows the unlocked world
        UnlockedWorldPanel.Instance.Show(new PopupMessage(string.Empty, "UNLOCKED NEW WORLD!", "OK"), () => { });
        Play.Seconds(0.3f);
        Assert.True(UnlockedWorldPanel.Instance.holder.activeSelf);

        Click(World("skykingdom"));
        Assert.Equal("ACTIVE", World("skykingdom").costText.text);
        Assert.Equal("skykingdom", PlayerPrefs.GetString("worldequipped"));
        // Selecting the unlocked world makes it the equipped world, with ID 1.
        Assert.Equal(1, WorldManager.Instance.CurrentWorldID);
        Assert.StartsWith("Defend the kingdom", Find<WorldSelectPanel>().descriptionText.text);

        Go(UI.WorldSelectionScreen.Instance.OnBackClick, "MainScene");
        Assert.Equal("Sky Kingdom", Find<WorldAppearanceHandler>().GetComponentInChildren<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void UnlockingIsRefusedWithoutTheKeyOrWithTooFewCoins()
    {
        // 999 coins is one short of the 1000 price, and a score of 100 shows as 100 / 500.
        OpenWorlds(999, "", 100);
        Assert.Equal("100 / 500", World("skykingdom").progressionText.text);
        Click(World("skykingdom"));
        UnlockWorldPanel.Instance.Close();
        Click(World("skykingdom"));
        Play.Seconds(0.3f);
        Assert.True(UnlockWorldPanel.Instance.holder.activeSelf);
        UnlockWorldPanel.Instance.OnOkClick();
        Assert.Equal("NO KEY!", Popup().titleText.text);
        Ok();

        // With the key now given, the coin check is the one that refuses, so the coins stay at
        // 999.
        UserDataManager.Instance.Unlock("skykingdomkey");
        Click(World("skykingdom"));
        UnlockWorldPanel.Instance.OnOkClick();
        Assert.Equal("NOT ENOUGH COINS", Popup().titleText.text);
        Assert.Equal(999, Coins);
        Go(Ok, "ShopScene");
        Assert.Equal("COINS", Find<ShopPanel>().titleText.text);
    }

    // Escape goes back and leaves the hidden unlock panels be; J gives no key.
    [Fact]
    public void KeysNeitherCloseHiddenPanelsNorGiveTheKey()
    {
        OpenWorlds(0, "", 0);
        foreach (KeyCode key in new[] { KeyCode.J, KeyCode.Escape }) Engine.PressKey(key);
        Play.Frames(1);
        Assert.False(UserDataManager.Instance.unlockedItems.IsUnlocked("skykingdomkey"));
        Assert.False(UnlockWorldPanel.Instance.GetComponent<Animator>().GetBool("TransitionOut"));
        Assert.False(UnlockedWorldPanel.Instance.GetComponent<Animator>().GetBool("TransitionOut"));
    }
}
