/*
 * Opens the shop scene for a returning player with a given number of coins, then taps entries by
 * their visible title and answers popups, as a player would. The checks cover the shop's title,
 * each entry's cost text and whether it can be tapped, the coin count, and the equipped codes in
 * UserDataManager and PlayerPrefs. Group entries such as "Costumes" open a sub-list, and OnBack
 * returns from a group to the top list and from the top list to the main scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : NewPlayer
{
    /// <summary>
    /// Looked up on each use, so it always refers to the panel of the scene currently loaded.
    /// </summary>
    static ShopPanel Shop => Find<ShopPanel>();

    static void OpenShop(int coins)
    {
        Returning(coins);
        Go(Main().OnShopClick, "ShopScene");
    }

    // The entry the player sees with that title (entries of a closed group wait for the end of the frame).
    static ShopEntryButton Entry(string title)
    {
        // Single fails the test if no entry or more than one entry shows that title, so titles
        // must be unique among the live entries.
        return Object.FindObjectsOfType<ShopEntryButton>().Single(e => e.titleText.text == title);
    }

    static void Tap(string title)
    {
        Click(Entry(title));
    }

    [Fact]
    public void CoinsBuyACostumeThatIsThenEquippedAndBackLeadsHome()
    {
        OpenShop(2000);
        Assert.Equal("SHOP", Shop.titleText.text);
        Tap("Costumes");
        Assert.Equal("COSTUMES", Shop.titleText.text);
        // Before buying, the cost text shows the price.
        Assert.Equal("500", Entry("Hyacinth").costText.text);

        // The first popup's OK text shows the price; its OK buys, so 2000 minus 500 leaves 1500,
        // both in the data and in the navigation bar.
        Tap("Hyacinth");
        Assert.Equal("500", Popup().okText.text);
        Ok();
        Assert.Equal(1500, Coins);
        Assert.Equal("1500", Find<NavigationPanel>().coinText.text);
        // The second OK closes the unlock notice, after which the costume is already equipped and
        // saved under costumeEquip.
        Assert.Equal("UNLOCKED", Popup().titleText.text);
        Ok();
        Assert.Equal("EQUIPPED", Entry("Hyacinth").costText.text);
        Assert.Equal("hyacinth", UserDataManager.Instance.costumeEquip.equippedItemCode);
        Assert.Equal("hyacinth", PlayerPrefs.GetString("costumeEquip"));

        Shop.OnBack();
        Assert.Equal("SHOP", Shop.titleText.text);
        Go(Shop.OnBack, "MainScene");
    }

    [Fact]
    public void TooFewCoinsLeadToTheCoinBundles()
    {
        // 100 coins is too few for Health Recovery I: the purchase is refused, the coins stay 100,
        // and the popup's OK leads to the coin bundles group.
        OpenShop(100);
        Tap("Health Recovery");
        Tap("Health Recovery I");
        Ok();
        Assert.Equal("NOT ENOUGH COINS", Popup().titleText.text);
        Ok();
        Assert.Equal("COINS", Shop.titleText.text);
        Assert.Equal(100, Coins);
        Assert.False(UserDataManager.Instance.unlockedItems.IsUnlocked("healthrecovery1"));
    }

    [Fact]
    public void OneItemIsEquippedPerSlotAndLockedItemsStayLocked()
    {
        // With 1200 coins, Tail Swipe needs a single OK to be equipped, while Dragon Roar needs
        // two, a purchase and an unlock notice; both are dragons, so equipping Dragon Roar sets
        // Tail Swipe back to EQUIP.
        OpenShop(1200);
        Tap("Sky Dragon");
        Tap("Tail Swipe");
        Ok();
        Assert.Equal("EQUIPPED", Entry("Tail Swipe").costText.text);
        Tap("Dragon Roar");
        Ok();
        Ok();
        Assert.Equal("EQUIPPED", Entry("Dragon Roar").costText.text);
        Assert.Equal("EQUIP", Entry("Tail Swipe").costText.text);
        Assert.Equal("dragonroar", PlayerPrefs.GetString("dragonEquip"));
        // Tapping the equipped item and confirming unequips it, which leaves an empty code; the
        // costume code is empty as well because none was equipped.
        Tap("Dragon Roar");
        Ok();
        Assert.Equal("EQUIP", Entry("Dragon Roar").costText.text);
        Assert.Equal("", UserDataManager.Instance.dragonEquip.equippedItemCode);
        Assert.Equal("", UserDataManager.Instance.costumeEquip.equippedItemCode);

        Shop.OnBack();
        Tap("Costumes");
        Assert.Equal("LOCKED", Entry("Light").costText.text);
        Assert.False(Entry("Light").entryButton.interactable);

        Shop.OnBack();
        Tap("Health Recovery");
        Assert.Equal(new[] { true, false, false, false }, new[] { "I", "II", "III", "IV" }.Select(n => Entry("Health Recovery " + n).entryButton.interactable));
        Tap("Health Recovery I");
        Ok();
        Assert.Equal("UNLOCKED", Entry("Health Recovery I").costText.text);
        Assert.Equal(new[] { true, false, false }, new[] { "II", "III", "IV" }.Select(n => Entry("Health Recovery " + n).entryButton.interactable));
        // The purchases in this test leave 100 of the 1200 coins.
        Assert.Equal(100, Coins);
    }

    [Fact]
    public void CashItemsGoToTheStoreWhichLeavesThemUnpaid()
    {
        OpenShop(0);
        Tap("No Ads");
        Ok();
        // With no store purchase completed, the failure popup puts the item's name in its message
        // and leaves removeads locked.
        Assert.Equal("FAILED TO BUY: ", Popup().titleText.text);
        Assert.Equal("No Ads", Popup().messageText.text);
        Assert.False(UserDataManager.Instance.unlockedItems.IsUnlocked("removeads"));
    }
}
