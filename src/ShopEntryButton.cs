/*
 * Renders one shop entry from its config and shows a caption for whatever state the panel assigns.
 * Load sets the title and picture, then ChangeState fills the cost text and coin icon. The caption
 * reads DisplayPrice, so a config must be loaded before any state change.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class ShopEntryButton : TALDEVIO.QGMonobehaviour
{
    //Target game onjects
    public Image container;
    public Image spriteImage;
    public Image costContainer;
    public Image coinIcon;
    public Text titleText;
    public Text costText;
    public Button entryButton;
    [HideInInspector]
    public TALDEVIO.ShopEntryConfig config = null;
    public ShopEntryButtonState currentState = ShopEntryButtonState.Buyable;

    /// <summary>
    /// Cash items show the price string PurchaseManager reports for the product code; every other
    /// currency shows the config cost as a plain number, so a cost of 250 shows as 250.
    /// </summary>
    public string DisplayPrice
    {
        get
        {
            if(config.itemInfo.currencyType == TALDEVIO.CurrencyType.Cash)
            {
                return Singleton<PurchaseManager>.Instance.GetProductPrice(config.itemInfo.productCode);
            }

            return config.itemInfo.cost.ToString();
        }
    }

    public void Load(TALDEVIO.ShopEntryConfig _config)
    {
        config = _config;
        titleText.text = config.entryInfo.title;

        if (config.entryInfo.sprite != null)
        {
            spriteImage.gameObject.SetActive(true);
            spriteImage.sprite = config.entryInfo.sprite;
            // A locked-currency entry swaps to its disabled sprite when one exists, and otherwise
            // keeps the normal sprite.
            if(config.entryInfo.disabledSprite != null && config.itemInfo.currencyType == TALDEVIO.CurrencyType.Locked)
            {
                spriteImage.sprite = config.entryInfo.disabledSprite;
            }
        }
        else
        {
            spriteImage.gameObject.SetActive(false);
        }
    }

    public void ChangeState(ShopEntryButtonState newState)
    {
        // Hidden first so that only the Buyable case with a coin price turns the icon back on;
        // interactable and colours are set by ShopPanel.IdentifyState, not here.
        coinIcon.gameObject.SetActive(false);
        currentState = newState;
        switch (currentState)
        {
            case ShopEntryButtonState.Buyable:
                costText.text = DisplayPrice;
                coinIcon.gameObject.SetActive(config.itemInfo.currencyType == TALDEVIO.CurrencyType.Coin);
                break;

            case ShopEntryButtonState.Openable:
                costText.text = "OPEN";
                break;

            case ShopEntryButtonState.Equippable:
                costText.text = "EQUIP";
                break;

            case ShopEntryButtonState.Equipped:
                costText.text = "EQUIPPED";
                break;

            case ShopEntryButtonState.Unlocked:
                costText.text = "UNLOCKED";
                break;
            case ShopEntryButtonState.Locked:
                costText.text = "LOCKED";
                break;
        }
    } 
}
