/*
 * Drives a browsable shop where each screen shows one group config, with one button per child
 * entry cloned from a single template button. Start picks the starting group and calls Load, which
 * clears the container, fills it and asks IdentifyState to derive each button's state from
 * UserDataManager. A button click then branches on that state to open a subgroup, buy, equip or
 * unequip through confirmation popups. After a purchase or equip, RefreshAllState or the same-slot
 * loops re-derive the neighbouring buttons from stored user data. coinsSpent accumulates coin
 * purchases for this visit and is reported when backing out from the home group.
 */
using DarkTonic.MasterAudio;
using BeltarixUnityWrapper;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : TALDEVIO.QGMonobehaviour
{
    public Text titleText;
    public Text descriptionText;
    public GameObject container;
    public ShopEntryButton shopEntryButton;
    [HideInInspector]
    public TALDEVIO.ShopEntryConfig currentShopEntryGroup = null;
    public TALDEVIO.ShopConfig shopConfig;

    /// <summary>
    /// Coins spent on coin-priced purchases since Start; only BuyRequest adds to it, and OnBack
    /// reports it when leaving from the home group.
    /// </summary>
    private int coinsSpent = 0;

    private void Start()
    {
        // A group requested through ShopScreen opens directly; otherwise currentShopEntryGroup
        // stays null and Load falls back to the home group.
        if (UI.ShopScreen.targetGroup.HasValue())
        {
            currentShopEntryGroup = shopConfig.FindGroupEntry(UI.ShopScreen.targetGroup);
        }

        // Logs an entry event carrying the date in day/month/year form, the app version, the
        // device identifier, a session value and the lifetime coins.
        Dictionary<string,string> shopdata = new Dictionary<string,string>();
        string date = System.DateTime.Now.ToString("dd/MM/yyyy");
        string eventName = "EnterStore";
        shopdata.Add("Date", date);
        shopdata.Add("AppVersion", Singleton<VersionChecker>.Instance.CurrentVersionName);
        shopdata.Add("UserID", SystemInfo.deviceUniqueIdentifier);
        shopdata.Add("SessionID", "YOUR_ANALYTICS_SESSION_KEY");
        shopdata.Add(ShopActions.LifetmeCoins.ToString(),Singleton<UserDataManager>.Instance.LifetimeCoins.ToString());
        NAZARASDK.Analytics.TDLogEvent(eventName, shopdata);

        // Reset before loading so the spend total reported on exit covers only this visit.
        coinsSpent = 0;
        Load();
    }

    void Update()
    {
        // The back key acts like the back button, but it is ignored while a popup is open or the
        // screen manager is transitioning, so it cannot close the shop under a popup or
        // mid-animation.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!Singleton<GenericPopupManager>.Instance.isShown && !Singleton<ScreenManager>.Instance.isTransitioning)
            {
                OnBack();
            }
        }
    }


    void Load()
    {
        // Scroll content goes back to its anchor origin each time, so a newly shown group does not
        // inherit the previous list's offset.
        container.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        GetComponent<Animator>().SetTrigger("TransitionIn");
        // Destroys every child except the template button, which FillContent reuses as the first
        // entry.
        ClearContents(shopEntryButton.gameObject);
        if (currentShopEntryGroup == null)
        {
            currentShopEntryGroup = shopConfig.homeEntry;
        }
        titleText.text = currentShopEntryGroup.entryInfo.title.ToUpper();
        descriptionText.text = currentShopEntryGroup.entryInfo.description;
        FillContent(currentShopEntryGroup, shopEntryButton, container.transform);
    }

    public void OnBack()
    {
        // Back from a subgroup returns to the home group; back from home leaves the shop and
        // reports this visit's coins spent and the current wallet.
        bool isAtHomeEntry = currentShopEntryGroup == shopConfig.homeEntry;
        MasterAudio.PlaySoundAndForget("ui_buttonclick");
        if (isAtHomeEntry)
        {
            UI.ShopScreen.Instance.OnBackClick();
            GetComponent<Animator>().SetTrigger("TransitionOut");
            SendDataToFlurryAnalytics(ShopActions.CoinSpent.ToString(), this.coinsSpent.ToString());
            SendDataToFlurryAnalytics(ShopActions.CurrentWalletValue.ToString(), Singleton<UserDataManager>.Instance.Coin.ToString());
        }
        else
        {
            currentShopEntryGroup = shopConfig.homeEntry;
            Load();
        }
    }

    void FillContent(
        TALDEVIO.ShopEntryConfig shopEntryGroup,
        ShopEntryButton prefab,
        Transform parent
        )
    {
        // Entry 0 reuses the template and each later entry is a clone of it, so after
        // ClearContents the container holds one button per entry.
        for(int i = 0, c = shopEntryGroup.entries.Length; i < c; i++)
        {
            TALDEVIO.ShopEntryConfig config = shopEntryGroup.entries[i];
            // Declared inside the loop so each click listener captures its own button and config
            // rather than the last ones in the loop.
            ShopEntryButton entryButton = null;

            if (i == 0)
                entryButton = prefab;
            else
            {
                entryButton = Instantiate(prefab.gameObject, parent).GetComponent<ShopEntryButton>();
            }

            entryButton.Load(config);

            IdentifyState(entryButton);//Identify button state

            // Listeners are removed first because the template survives reloads and would
            // otherwise keep the handlers of earlier groups.
            entryButton.GetComponent<Button>().onClick.RemoveAllListeners();
            entryButton.GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    MasterAudio.PlaySoundAndForget("ui_buttonclick");

                    // The state is read at click time, not at fill time, so a button changed later
                    // by RefreshAllState or Equip responds to its new state.
                    switch (entryButton.currentState)
                    {
                        case ShopEntryButtonState.Buyable:
                            {
                                // Confirming the popup runs BuyRequest; the coin flag passed here
                                // follows the same rule as the coin icon in ChangeState.
                                Singleton<GenericPopupManager>.Instance.Show(new PopupMessage(entryButton.config.entryInfo.title, entryButton.config.entryInfo.description, entryButton.DisplayPrice, entryButton.config.entryInfo.sprite, entryButton.config.itemInfo.currencyType == TALDEVIO.CurrencyType.Coin, "CANCEL"),
                                    () =>
                                    {
                                        BuyRequest(entryButton);
                                    });
                                descriptionText.text = entryButton.config.entryInfo.description;
                            }
                            break;

                        case ShopEntryButtonState.Openable:
                            {
                                SendDataToFlurryAnalytics(ShopActions.OpenShopCategory.ToString(), entryButton.config.entryInfo.title);
                                // Openable entries are groups: the clicked config becomes the
                                // current group, and Load rebuilds the list from its children.
                                currentShopEntryGroup = config;
                                Load();
                            }
                            break;

                        case ShopEntryButtonState.Equippable:
                            {
                                // Confirming logs the equip and calls Equip, which also resets the
                                // other buttons in the same slot.
                                Singleton<GenericPopupManager>.Instance.Show(new PopupMessage(entryButton.config.entryInfo.title, entryButton.config.entryInfo.description, "EQUIP", entryButton.config.entryInfo.sprite, false, "CANCEL"),
                               () =>
                               {
                                   SendDataToFlurryAnalytics(ShopActions.Equipped.ToString(), entryButton.config.entryInfo.title);
                                   Equip(entryButton);
                               });
                                descriptionText.text = entryButton.config.entryInfo.description;
                            }
                            break;

                        case ShopEntryButtonState.Equipped:
                            {
                                // Confirming calls Unequip, which clears the stored slot only if
                                // it still names this item.
                                Singleton<GenericPopupManager>.Instance.Show(new PopupMessage(entryButton.config.entryInfo.title, entryButton.config.entryInfo.description, "UNEQUIP", entryButton.config.entryInfo.sprite, false, "CANCEL"),
                               () =>
                               {
                                   SendDataToFlurryAnalytics(ShopActions.Unequipped.ToString(), entryButton.config.entryInfo.title);
                                   Unequip(entryButton);
                               });
                                descriptionText.text = entryButton.config.entryInfo.description;
                            }
                            break;
                        // Unlocked and Locked only show an informational popup with no action
                        // attached.
                        case ShopEntryButtonState.Unlocked:
                            Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("UNLOCKED", entryButton.config.entryInfo.title, "OK", entryButton.config.entryInfo.sprite, false, "CANCEL"));
                            break;
                        case ShopEntryButtonState.Locked:
                            Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("LOCKED", entryButton.config.entryInfo.title, "OK", entryButton.config.entryInfo.sprite, false, "CANCEL"));
                            break;
                    }
                });
        }
    }

    public void RefreshAllState()
    {
        // Walks every child, the template included, and skips children without a ShopEntryButton;
        // it is also the completion callback for cash purchases.
        for(int i = container.transform.childCount - 1; i >= 0; i--)
        {
            ShopEntryButton button = container.transform.GetChild(i).GetComponent<ShopEntryButton>();
            if (button != null)
                IdentifyState(button);
        }
    }

    void IdentifyState(ShopEntryButton entryButton)
    {
        // Non-item entries always become Openable groups; items get their state from their item
        // type and the user's stored data.
        if (entryButton.config.entryType == TALDEVIO.ShopEntryType.Item)
        {
            switch (entryButton.config.itemInfo.itemType)
            {
                case TALDEVIO.ShopItemType.Unlockable:
                    // An item already unlocked in user data, or configured with Unlocked currency,
                    // shows as Unlocked; otherwise the entry is Buyable.
                    if(Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked(entryButton.config.itemInfo.targetItem) ||
                        entryButton.config.itemInfo.currencyType == TALDEVIO.CurrencyType.Unlocked)
                    {
                        entryButton.ChangeState(ShopEntryButtonState.Unlocked);
                    }
                    else
                    {
                        // The health recovery items form a chain: tiers 2, 3 and 4 are dimmed to
                        // half alpha and made non-interactable until the previous tier is
                        // unlocked. For example, with healthrecovery1 unlocked and healthrecovery2
                        // not, tier 2 is clickable and tier 3 stays dimmed. The state is Buyable
                        // either way.
                        if(entryButton.config.itemInfo.targetItem == "healthrecovery2")
                        {
                            if(!Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("healthrecovery1"))
                            {
                                entryButton.entryButton.interactable = false;
                                entryButton.costContainer.color = new Color(1, 1, 1, 0.5f);
                                entryButton.spriteImage.color = new Color(1, 1, 1, 0.5f);
                            }
                            else
                            {
                                entryButton.entryButton.interactable = true;
                                entryButton.costContainer.color = new Color(1, 1, 1, 1);
                                entryButton.spriteImage.color = new Color(1, 1, 1, 1);
                            }
                        }
                        else if (entryButton.config.itemInfo.targetItem == "healthrecovery3")
                        {
                            if (!Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("healthrecovery2"))
                            {
                                entryButton.entryButton.interactable = false;
                                entryButton.costContainer.color = new Color(1, 1, 1, 0.5f);
                                entryButton.spriteImage.color = new Color(1, 1, 1, 0.5f);
                            }
                            else
                            {
                                entryButton.entryButton.interactable = true;
                                entryButton.costContainer.color = new Color(1, 1, 1, 1);
                                entryButton.spriteImage.color = new Color(1, 1, 1, 1);
                            }
                        }
                        else if (entryButton.config.itemInfo.targetItem == "healthrecovery4")
                        {
                            if (!Singleton<UserDataManager>.Instance.unlockedItems.IsUnlocked("healthrecovery3"))
                            {
                                entryButton.entryButton.interactable = false;
                                entryButton.costContainer.color = new Color(1, 1, 1, 0.5f);
                                entryButton.spriteImage.color = new Color(1, 1, 1, 0.5f);
                            }
                            else
                            {
                                entryButton.entryButton.interactable = true;
                                entryButton.costContainer.color = new Color(1, 1, 1, 1);
                                entryButton.spriteImage.color = new Color(1, 1, 1, 1);
                            }
                        }
                        entryButton.ChangeState(ShopEntryButtonState.Buyable);
                    }
                    break;

                case TALDEVIO.ShopItemType.Equippable:
                    // Reset to interactable and full colour first, so a button dimmed by an
                    // earlier state shows fully again unless the Locked branch below dims it.
                    entryButton.entryButton.interactable = true;
                    entryButton.costContainer.color = new Color(1, 1, 1, 1);
                    entryButton.spriteImage.color = new Color(1, 1, 1, 1);
                    // Equipped when user data holds this item in its slot, or when the config
                    // forces Equipped currency.
                    if (
                        GetUserEquippedItem(entryButton.config.itemInfo.equipSlot) == entryButton.config.itemInfo.targetItem || 
                        entryButton.config.itemInfo.currencyType == TALDEVIO.CurrencyType.Equipped
                        )
                    {
                        entryButton.ChangeState(ShopEntryButtonState.Equipped);
                        // Any other button in the same slot that still shows Equipped is switched
                        // back through Unequip. That call clears stored data only if the data
                        // named that other item, so the stored item stays.
                        for (int i = 0, c = container.transform.childCount; i < c; i++)
                        {
                            ShopEntryButton button = container.transform.GetChild(i).GetComponent<ShopEntryButton>();
                            if (
                                button != entryButton &&
                                button.config && button.config.itemInfo.itemType == TALDEVIO.ShopItemType.Equippable &&
                                button.config.itemInfo.equipSlot == entryButton.config.itemInfo.equipSlot &&
                                button.currentState == ShopEntryButtonState.Equipped
                                )
                            {
                                Unequip(button);
                            }
                        }
                    }
                    else
                    {
                        // Owned items, or ones with Unlocked currency, become equippable;
                        // Locked-currency ones are dimmed and disabled; all the rest are for sale.
                        if (IsUserUnlockedEquppableItem(entryButton.config.itemInfo.targetItem, entryButton.config.itemInfo.equipSlot) ||
                            entryButton.config.itemInfo.currencyType == TALDEVIO.CurrencyType.Unlocked
                            )
                        {
                            entryButton.ChangeState(ShopEntryButtonState.Equippable);
                        }
                        else if(entryButton.config.itemInfo.currencyType == TALDEVIO.CurrencyType.Locked)
                        {
                            entryButton.ChangeState(ShopEntryButtonState.Locked);
                            entryButton.entryButton.interactable = false;
                            entryButton.costContainer.color = new Color(1, 1, 1, 0.5f);
                            entryButton.spriteImage.color = new Color(1, 1, 1, 0.5f);
                        }
                        else
                        {
                            entryButton.ChangeState(ShopEntryButtonState.Buyable);
                        }
                    }
                    break;

                default:
                    // Item types other than Unlockable and Equippable, such as Rewardable, are
                    // always Buyable.
                    entryButton.ChangeState(ShopEntryButtonState.Buyable);
                    break;
            }
        }
        else
        {
            entryButton.ChangeState(ShopEntryButtonState.Openable);
        }
    }

    void BuyRequest(ShopEntryButton entryButton)
    {
        // Coin prices are paid at once from the wallet, while cash prices go through
        // PurchaseManager and do not call Buy here. Other currencies do nothing but the attempt
        // event, which is logged after the switch in every case, a refused coin purchase included.
        switch (entryButton.config.itemInfo.currencyType)
        {
            case TALDEVIO.CurrencyType.Coin:
                // For example, with 300 coins and a cost of 250, the wallet drops to 50,
                // coinsSpent grows by 250 and Buy grants the item. With 200 coins the
                // not-enough-coins popup appears instead, and its confirm opens the coinBundles
                // group.
                if (Singleton<UserDataManager>.Instance.Coin >= entryButton.config.itemInfo.cost)
                {
                    Singleton<UserDataManager>.Instance.Coin -= entryButton.config.itemInfo.cost;
                    coinsSpent += entryButton.config.itemInfo.cost;
                    Buy(entryButton);
                }
                else
                {
                    Singleton<GenericPopupManager>.Instance.Show("notenoughcoins", () =>
                    {
                        currentShopEntryGroup = shopConfig.FindGroupEntry("coinBundles");
                        Load();
                    });
                }
                break;
            case TALDEVIO.CurrencyType.Cash:
                Debug.Log("Buy IAP: " + entryButton.config.itemInfo.productCode);
                // The assignment replaces any earlier completion callback with RefreshAllState
                // before the purchase starts.
                Singleton<PurchaseManager>.Instance.onPurchaseCompleted = RefreshAllState;
                Singleton<PurchaseManager>.Instance.BuyProductCode(entryButton.config.itemInfo.productCode);
                break;
        }
        SendDataToFlurryAnalytics(ShopActions.BuyAttempt.ToString(), entryButton.config.entryInfo.title);
    }

    void Buy(ShopEntryButton entryButton)
    {
        // Rewardable grants coins, Unlockable unlocks the item, and Equippable unlocks it into its
        // slot and offers to equip it from the popup.
        MasterAudio.PlaySoundAndForget("ui_buttonBuy");
        switch (entryButton.config.itemInfo.itemType)
        {
            case TALDEVIO.ShopItemType.Rewardable:
                Singleton<UserDataManager>.Instance.EarnCoinByRewardable(entryButton.config.itemInfo.targetItem);
                Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("RECEIVED", entryButton.config.entryInfo.title, "OK", entryButton.config.entryInfo.sprite, false, "CANCEL"),
                     () =>
                     {
                         SendDataToFlurryAnalytics(ShopActions.BuySuccess.ToString(), entryButton.config.entryInfo.title);
                     }, null, null, true);
                break;
            case TALDEVIO.ShopItemType.Unlockable:
                // The state is set before user data changes, and RefreshAllState at the end
                // recomputes every button anyway; for example, unlocking healthrecovery1 enables
                // the healthrecovery2 button.
                entryButton.ChangeState(ShopEntryButtonState.Unlocked);
                Singleton<UserDataManager>.Instance.Unlock(entryButton.config.itemInfo.targetItem);
                Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("UNLOCKED", entryButton.config.entryInfo.title, "OK", entryButton.config.entryInfo.sprite, false, "CANCEL"),
                     () =>
                     {
                         SendDataToFlurryAnalytics(ShopActions.BuySuccess.ToString(), entryButton.config.entryInfo.title);
                     }, null, null, true);
                break;
            case TALDEVIO.ShopItemType.Equippable:
                entryButton.ChangeState(ShopEntryButtonState.Equippable);
                UserUnlockEquppableItem(entryButton.config.itemInfo.targetItem, entryButton.config.itemInfo.equipSlot);
                Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("UNLOCKED", entryButton.config.entryInfo.title, "EQUIP", entryButton.config.entryInfo.sprite, false, "CANCEL"),
                     () =>
                     {
                         Equip(entryButton);
                         SendDataToFlurryAnalytics(ShopActions.Equipped.ToString(), entryButton.config.entryInfo.title);
                     }, null, null, true);
                break;
        }
        RefreshAllState();
    }

    void Equip(ShopEntryButton entryButton)
    {
        // Stores the item in its slot, then unequips any other button in that slot still shown as
        // Equipped. For example, equipping costume B while A is equipped stores B; A's Unequip
        // then sees B stored, leaves storage alone and only changes A's caption to EQUIP.
        entryButton.ChangeState(ShopEntryButtonState.Equipped);
        this.SetUserEquipItem(entryButton.config.itemInfo.targetItem, entryButton.config.itemInfo.equipSlot);

        for (int i = 0, c = container.transform.childCount; i < c; i++)
        {
            ShopEntryButton button = container.transform.GetChild(i).GetComponent<ShopEntryButton>();
            if (
                button != entryButton &&
                button.config.itemInfo.itemType == TALDEVIO.ShopItemType.Equippable &&
                button.config.itemInfo.equipSlot == entryButton.config.itemInfo.equipSlot &&
                button.currentState == ShopEntryButtonState.Equipped
                )
            {
                Unequip(button);
                SendDataToFlurryAnalytics(ShopActions.Unequipped.ToString(), button.config.entryInfo.title);
            }
        }
    }

    void Unequip(ShopEntryButton entryButton)
    {
        entryButton.ChangeState(ShopEntryButtonState.Equippable);
        // Storage is cleared only if this button's item is the one stored, so unequipping a button
        // never removes a different item held in that slot.
        if (entryButton.config.itemInfo.targetItem == GetUserEquippedItem(entryButton.config.itemInfo.equipSlot))
            SetUserEquipItem(string.Empty, entryButton.config.itemInfo.equipSlot);
    }

    void ClearContents(GameObject immortalContent)
    {
        for (int i = container.transform.childCount - 1; i >= 0; i--)
        {
            if (shopEntryButton.gameObject != container.transform.GetChild(i).gameObject)
            {
                Destroy(container.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Routes an unlock to the dragon or costume data by slot; other slots are ignored.
    /// </summary>
    public void UserUnlockEquppableItem(string code,TALDEVIO.EquipSlot equipSlot)
    {
        switch (equipSlot)
        {
            case TALDEVIO.EquipSlot.Dragon:
                Singleton<UserDataManager>.Instance.UnlockDragon(code);
                break;
            case TALDEVIO.EquipSlot.Costume:
                Singleton<UserDataManager>.Instance.UnlockCostume(code);
                break;
        }
    }

    /// <summary>
    /// Slots other than Dragon and Costume count as not unlocked.
    /// </summary>
    public bool IsUserUnlockedEquppableItem(string code, TALDEVIO.EquipSlot equipSlot)
    {
        switch (equipSlot)
        {
            case TALDEVIO.EquipSlot.Dragon:
                return Singleton<UserDataManager>.Instance.dragonEquip.IsUnlocked(code);
            case TALDEVIO.EquipSlot.Costume:
                return Singleton<UserDataManager>.Instance.costumeEquip.IsUnlocked(code);
        }
        return false;
    }

    /// <summary>
    /// Unequip calls this with string.Empty when the stored item matches its own.
    /// </summary>
    public void SetUserEquipItem(string code,TALDEVIO.EquipSlot equipSlot)
    {
        switch (equipSlot)
        {
            case TALDEVIO.EquipSlot.Dragon:
                Singleton<UserDataManager>.Instance.EquipDragon(code);
                break;
            case TALDEVIO.EquipSlot.Costume:
                Singleton<UserDataManager>.Instance.EquipCostume(code);
                break;
        }
    }

    /// <summary>
    /// Slots other than Dragon and Costume yield string.Empty.
    /// </summary>
    public string GetUserEquippedItem(TALDEVIO.EquipSlot equipSlot)
    {
        switch (equipSlot)
        {
            case TALDEVIO.EquipSlot.Dragon:
                return Singleton<UserDataManager>.Instance.dragonEquip.equippedItemCode;
            case TALDEVIO.EquipSlot.Costume:
                return Singleton<UserDataManager>.Instance.costumeEquip.equippedItemCode;
        }
        return string.Empty;
    }

    /// <summary>
    /// Each call sends a one-parameter StoreScreen event, so several values, as in OnBack, go out
    /// as separate events.
    /// </summary>
    void SendDataToFlurryAnalytics(string paramName, string paramValue)
    {
        string eventName = "StoreScreen";
        Dictionary<string, string> shopdata = new Dictionary<string, string>();
        shopdata.Add(paramName, paramValue);
        NAZARASDK.Analytics.TDLogEvent(eventName, shopdata);
    }
}
