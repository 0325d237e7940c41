/*
 * Changes a returning player's coins, score, session count, unlocks, equipped items and results,
 * then resets the engine and reloads PlayerPrefs and checks that each change is read back, both in
 * UserDataManager and on screen.
 */
using UnityEngine;
using Xunit;

public class SaveTests : NewPlayer
{
    [Fact]
    public void ProgressIsThereAfterARestart()
    {
        Returning(3000);
        UI.MainScreen main = Main();
        UserDataManager data = UserDataManager.Instance;
        // Starting from 3000, adding 600 and taking 1100 leaves 2500, which is the coin text
        // expected after the restart; the lifetime total expected is 600, the gain alone.
        data.Coin += 600;
        data.Coin -= 1100;
        data.BestScore = 4321;
        data.LifetimeSession++;
        data.Unlock("healthrecovery1");
        data.UnlockCostume("dark");
        data.EquipCostume("dark");
        data.UnlockDragon("wingblast");
        data.EquipDragon("wingblast");
        data.UnlockWorld("skykingdom");
        data.EquipWorld("skykingdom");
        data.overallResult.score += 700;
        // The kills are set only on gameResult, yet 12 is expected in overallResult after the
        // restart, once EvaluateOverallResult has run.
        data.gameResult.kills = 12;
        data.EvaluateOverallResult();

        // A new run: the engine starts empty and PlayerPrefs are read again from the file.
        Engine.Reset();
        PlayerPrefs.Reload();
        main = Main();
        data = UserDataManager.Instance;
        Assert.Equal("2500", main.homePanel.totalCoinText.text);
        Assert.Equal(new object[] { 2500, 600, 4321, 1, 700, 12 }, new object[] { data.Coin, data.LifetimeCoins, data.BestScore, data.LifetimeSession, data.overallResult.score, data.overallResult.kills });
        Assert.True(data.unlockedItems.IsUnlocked("healthrecovery1"));
        Assert.True(data.costumeEquip.IsEquip("dark") && data.costumeEquip.IsUnlocked("dark"));
        Assert.True(data.dragonEquip.IsEquip("wingblast") && data.dragonEquip.IsUnlocked("wingblast"));
        Assert.True(data.worldEquip.IsUnlocked("skykingdom"));
        // The world's display title is expected on screen, not its code "skykingdom".
        Assert.Equal("Sky Kingdom", Find<WorldAppearanceHandler>().GetComponentInChildren<UnityEngine.UI.Text>().text);
    }
}
