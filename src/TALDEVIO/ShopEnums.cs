/*
 * Enums of the shop model. An entry is either a group that opens a list of entries or an item.
 * An item is paid in coins or with real money (Cash), or it is given as is: Locked (shown but
 * not available), Unlocked (owned from the start) or Equipped (always worn). Rewardable items
 * grant coins, Unlockable items unlock a code once, and Equippable items go into a slot.
 */
namespace TALDEVIO
{
    public enum ShopEntryType
    {
        Group,
        Item
    }

    public enum ShopItemType
    {
        Rewardable,
        Unlockable,
        Equippable
    }

    public enum CurrencyType
    {
        Coin,
        Cash,
        Locked,
        Unlocked,
        Equipped
    }

    public enum EquipSlot
    {
        Dragon,
        Costume
    }
}
