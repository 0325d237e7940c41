/*
 * Keeps the navigation bar's coin display in step with the balance: Awake subscribes UpdateCoin to
 * OnCoinChanged, and OnDestroy removes it. When a booster screen exists, the coin button opens the
 * shop. While the tutorial is unfinished and a tutorial booster screen exists, the coin and
 * free-coin controls are disabled and dimmed. The free-coin button grants coins only after a
 * rewarded video.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TALDEVIO;
using DarkTonic.MasterAudio;

public class NavigationPanel : QGMonobehaviour
{
    public Image mainBackground;
    public Image backButton;
    public Image freeCoinButton;
    public Image coinContainer;
    public Image coinIcon;
    public Text coinText;
    public Image plusIcon;
    /// <summary>
    /// The last shown balance, which decides whether the next change plays the earn or the spend
    /// animation.
    /// </summary>
    int coin;

    void Awake()
    {
        // This first call compares against 0, so any positive starting balance plays CoinEarn.
        UpdateCoin(Singleton<UserDataManager>.Instance.Coin);
        Singleton<UserDataManager>.Instance.OnCoinChanged += UpdateCoin;

        var button = coinText.transform.parent.GetComponent<Button>();
        if (button != null && UI.BoosterScreen.Instance)
        {
            plusIcon.gameObject.SetActive(true);
            button.onClick.AddListener(delegate
            {
                Exit();
                UI.ShopScreen.Load("coinBundles");
            });
        }

        if (!TutorialManager.IsTutorialDone && TutorialBoosterScreen.Instance != null)
        {
            if (freeCoinButton && freeCoinButton.GetComponent<Button>())
            {
                freeCoinButton.GetComponent<Button>().interactable = false;
                // Alpha 128 of 255 draws the disabled controls at about half opacity.
                freeCoinButton.color = new Color32(255, 255, 255, 128);
            }
            if (coinText)
            {
                if (button)
                {
                    button.interactable = false;
                }
                coinText.transform.parent.GetComponent<Image>().color = new Color32(255, 255, 255, 128);
                coinIcon.color = new Color32(255, 255, 255, 128);
            }
        }

        GetComponent<Animator>().SetTrigger("TransitionIn");
    }

    void OnDestroy()
    {
        // The null check lets the unsubscribe be skipped when no manager instance exists.
        if (Singleton<UserDataManager>.Instance != null)
        {
            Singleton<UserDataManager>.Instance.OnCoinChanged -= UpdateCoin;
        }
    }

    public void Exit()
    {
        GetComponentInChildren<GraphicRaycaster>().enabled = false;
        GetComponent<Animator>().SetTrigger("TransitionOut");
    }

    public void UpdateCoin(int value)
    {
        // An unchanged value also plays CoinSpend.
        if (value > coin)
        {
            coinContainer.GetComponent<Animator>().SetTrigger("CoinEarn");
        }
        else
        {
            coinContainer.GetComponent<Animator>().SetTrigger("CoinSpend");
        }

        coin = value;
        coinText.text = value.ToString();
    }

    public void OnFreeCoinButtonClick()
    {
        MasterAudio.PlaySoundAndForget("ui_buttonclick");

        // Only a rewarded video is tried, with no interstitial fallback. The coins are granted and
        // the popup is shown inside the completion callback.
        if (Singleton<NSDK>.Instance.isVideoAvailable())
        {
            Singleton<NSDK>.Instance.ShowVideo(() =>
            {
                var amount = Singleton<UserDataManager>.Instance.EarnCoinByRewardable("adsfreecoinbutton");
                var tags = new Dictionary<string, string>();
                tags.Add("[coins]", amount.ToString());

                Singleton<GenericPopupManager>.Instance.Show(
                    $"adsfreecoinbutton",
                    replaceStrings: tags,
                    onOkClick: null
                );
            });
        }
    }
}
