using Xunit;
using Xunit.Abstractions;
public class ZzDbg
{
    readonly ITestOutputHelper o; public ZzDbg(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void T()
    {
        Round.Prefs();
        UnityEngine.PlayerPrefs.SetInt("Coins", 30);
        Play.Start("StartupScene");
        Round.Data.gameResult.coin.amount = 7; Round.Data.gameResult.score.amount = 10;
        UnityEngine.SceneManagement.SceneManager.LoadScene("PayoutScene"); Play.Frames(1);
        var panel = UnityEngine.Object.FindObjectOfType<UI.Panel.PayoutPanel>();
        panel.OnDoubleCoinClick();
        Play.Until(() => Round.Popup != null && Round.Popup.messageText.text.Contains("7"));
        Round.Popup.OnOkClick();
        string last = "";
        for (int i = 0; i < 250; i++) { Play.Frames(1); string t = Round.Text(panel, "totalCoinText"); if (t != last) { o.WriteLine(UnityEngine.Time.time + " " + t); last = t; } }
    }
}
