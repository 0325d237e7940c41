/*
 * Checks GenericPopupManager's popups, shown by message code or by PopupMessage, with tag
 * replacement, callbacks and a queue that shows one popup at a time. It also checks the popups a
 * new player gets on the main screen, the in-game notice and the toast. The class derives from
 * NewPlayer, so each test starts from an empty PlayerPrefs folder.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PopupTests : NewPlayer
{
    [Fact]
    public void PopupsByCodeReplaceTagsRunTheirCallbacksAndQueue()
    {
        Returning(0);
        Main();
        GenericPopupManager popups = GenericPopupManager.Instance;
        var calls = new List<string>();
        // The coded message has [coins] replaced by 75; the later calls queue behind this popup
        // while it is shown.
        popups.Show("adsfreecoinbutton", () => calls.Add("ok"), new Dictionary<string, string> { { "[coins]", "75" } }, () => calls.Add("cancel"));
        popups.Show(new PopupMessage("Queued", "Second", "GO", Resources.Load<TALDEVIO.ShopConfig>("Data/Configurations/ShopConfig").homeEntry.entryInfo.sprite), () => calls.Add("second"));
        popups.Show(new PopupMessage("Sure?", "Third", "YES"), () => calls.Add("third"), isConfirm: true);
        // An unknown code only logs a line, and the first popup stays on screen.
        List<string> log = Log(() => popups.Show("nosuchcode"));

        GenericPopupPanel shown = Popup();
        Assert.Equal(new[] { "FREE COINS", "You received 75 coins!", "OK", "CANCEL" },
            new[] { shown.titleText.text, shown.messageText.text, shown.okText.text, shown.cancelText.text });
        Assert.Contains("Missing popup message: nosuchcode", log);
        // Close runs the cancel callback, not the ok one.
        shown.Close();
        Play.Seconds(0.3f);
        Assert.Equal(new[] { "cancel" }, calls);
        // A message with a sprite goes to the sprite panel and one with isConfirm goes to the
        // confirm panel; titles show upper-cased.
        Assert.Same(popups.SimpleSpritePopupPanel, Popup());
        Assert.Equal(new[] { "QUEUED", "GO" }, new[] { Popup().titleText.text, Popup().okText.text });
        Ok();
        Assert.Same(popups.ConfirmPopupPanel, Popup());
        Ok();
        Assert.Equal(new[] { "cancel", "second", "third" }, calls);
        Assert.Null(Popup());
        Assert.False(popups.isShown);
    }

    [Fact]
    public void MainScreenOffersTheTutorialThenTheCustomizedPopup()
    {
        // This static flag lives on across tests in the process, so it is cleared to let the
        // customized popup show; having no Returning call makes this a first-time player.
        typeof(CustomizedPopupPanel).GetField("isShowedOnce", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        UI.MainScreen main = Main();
        Play.Seconds(4);
        Assert.Equal("PLAY TUTORIAL?", Popup().titleText.text);
        Assert.Equal("200", main.homePanel.totalCoinText.text);
        Ok();
        Assert.True(TutorialManager.IsTutorialDone);
        CustomizedPopupPanel custom = CustomizedPopupPanel.Instance;
        Assert.True(custom.customizedPopupContainer.activeSelf);
        Go(custom.OpenShop, "ShopScene");

        EventsManager.UnlockedWorldNoticeMainScreen = true;
        Main();
        Play.Seconds(4);
        Assert.Equal("GOT A KEY!", Popup().titleText.text);
        Assert.False(EventsManager.UnlockedWorldNoticeMainScreen);
    }

    [Fact]
    public void GameNoticeAndToastShowTheirText()
    {
        Returning(0);
        Play.Start("GameScene");
        GameNotif.Instance.ShowGameNotifPanel("You got the key");
        Assert.Equal("YOU GOT THE KEY", GameNotif.Instance.gameNotifText.text);
        Assert.True(GameNotif.Instance.gameNotifAnimator.GetBool("Trans_In"));   // the clip shows the holder

        ToastMessageManager toasts = ToastMessageManager.Instance;
        Play.Frames(1);
        Assert.Contains("Android toast: Saved", Log(() => toasts.ShowToastOnUIThread("Saved")));
    }
}
