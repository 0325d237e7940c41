/*
 * One entry of the shop: a group whose entries open as a page, or an item that the player buys,
 * unlocks or equips. Groups are found by their code (ShopConfig.FindGroupEntry). entryInfo is what
 * the entry shows; itemInfo says what an item costs and what it gives: targetItem is the code the
 * purchase grants (a rewardable, an unlockable or an equippable code), and productCode names the
 * store product of a Cash item.
 */
using System;
using UnityEngine;

namespace TALDEVIO
{
    public class ShopEntryConfig : ScriptableObject
    {
        [Serializable]
        public class EntryInfo
        {
            public string title;
            public string description;
            public Sprite sprite;
            public Sprite disabledSprite;
        }

        [Serializable]
        public class ItemInfo
        {
            public ShopItemType itemType;
            public CurrencyType currencyType;
            public int cost;
            public string productCode;
            public string targetItem;
            public EquipSlot equipSlot;
        }

        public string code;
        public ShopEntryType entryType;
        public EntryInfo entryInfo = new EntryInfo();
        public ItemInfo itemInfo = new ItemInfo();
        public ShopEntryConfig[] entries = new ShopEntryConfig[0];
    }
}
