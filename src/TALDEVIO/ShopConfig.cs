/*
 * The shop's catalogue: a tree of entries under homeEntry. Lookups walk the whole tree, depth
 * first in the order of the entries, and answer null when nothing matches. Cash items that grant
 * coins (Rewardable) are consumable store products; the other Cash items (unlocks and
 * equippables, such as removing ads) are bought once and are non-consumable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALDEVIO
{
    public class ShopConfig : ScriptableObject
    {
        public ShopEntryConfig homeEntry;

        public ShopEntryConfig FindGroupEntry(string code)
        {
            foreach (ShopEntryConfig entry in AllEntries(homeEntry))
            {
                if (entry.entryType == ShopEntryType.Group && entry.code == code)
                {
                    return entry;
                }
            }
            return null;
        }

        public ShopEntryConfig GetEntryByProductCode(string productCode)
        {
            foreach (ShopEntryConfig entry in AllEntries(homeEntry))
            {
                if (IsCashItem(entry) && entry.itemInfo.productCode == productCode)
                {
                    return entry;
                }
            }
            return null;
        }

        public List<ShopEntryConfig> GetAllConsumables()
        {
            List<ShopEntryConfig> consumables = new List<ShopEntryConfig>();
            foreach (ShopEntryConfig entry in AllEntries(homeEntry))
            {
                if (IsCashItem(entry) && entry.itemInfo.itemType == ShopItemType.Rewardable)
                {
                    consumables.Add(entry);
                }
            }
            return consumables;
        }

        public List<ShopEntryConfig> GetAllNonConsumables()
        {
            List<ShopEntryConfig> nonConsumables = new List<ShopEntryConfig>();
            foreach (ShopEntryConfig entry in AllEntries(homeEntry))
            {
                if (IsCashItem(entry) && entry.itemInfo.itemType != ShopItemType.Rewardable)
                {
                    nonConsumables.Add(entry);
                }
            }
            return nonConsumables;
        }

        private static bool IsCashItem(ShopEntryConfig entry)
        {
            return entry.entryType == ShopEntryType.Item && entry.itemInfo.currencyType == CurrencyType.Cash;
        }

        // The entry itself, then each of its entries' subtrees in order.
        private static IEnumerable<ShopEntryConfig> AllEntries(ShopEntryConfig entry)
        {
            if (entry == null)
            {
                yield break;
            }

            yield return entry;

            if (entry.entries != null)
            {
                for (int i = 0, c = entry.entries.Length; i < c; i++)
                {
                    foreach (ShopEntryConfig child in AllEntries(entry.entries[i]))
                    {
                        yield return child;
                    }
                }
            }
        }
    }
}
