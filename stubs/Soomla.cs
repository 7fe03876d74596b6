// Stand-in for the SOOMLA Store plug-in and its billing: the catalogue, balances and rewards kept in PlayerPrefs; the market answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla
{
    public class Schedule
    {
        public int ActivationLimit;
        public static Schedule AnyTimeOnce() => new Schedule { ActivationLimit = 1 };
    }

    public abstract class Reward
    {
        static readonly Dictionary<string, Reward> rewards = new();
        public Schedule Schedule;
        readonly string givenKey;

        protected Reward(string id) { givenKey = "soomla.reward." + id; rewards[id] = this; }
        public static Reward GetReward(string id) => rewards[id];
        public bool CanGive() => PlayerPrefs.GetInt(givenKey) < Schedule.ActivationLimit;
        public void Give()
        {
            if (!CanGive()) return;
            PlayerPrefs.SetInt(givenKey, PlayerPrefs.GetInt(givenKey) + 1);
            GiveInner();
        }
        protected abstract void GiveInner();
    }
}

namespace Soomla.Store
{
    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string itemId) : base("no virtual item " + itemId) { }
    }

    public class VirtualItem
    {
        public readonly string ItemId;
        public VirtualItem(string itemId) { ItemId = itemId; }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string itemId) : base(itemId) { }
    }

    public class VirtualCurrencyPack : VirtualItem
    {
        public readonly int CurrencyAmount;
        public readonly string CurrencyItemId;
        public VirtualCurrencyPack(string itemId, int currencyAmount, string currencyItemId) : base(itemId)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }
    }

    public interface IStoreAssets
    {
        VirtualCurrency[] GetCurrencies();
        VirtualCurrencyPack[] GetCurrencyPacks();
    }

    public static class SoomlaStore
    {
        internal static Dictionary<string, VirtualItem> items = new();
        /// <summary>
        /// BillingPays has no SOOMLA counterpart; it stands for the market's answer to BuyItem.
        /// </summary>
        public static bool BillingPays;
        public static void Initialize(IStoreAssets assets) => items = assets.GetCurrencies().Concat<VirtualItem>(assets.GetCurrencyPacks()).ToDictionary(i => i.ItemId);
    }

    public static class StoreInventory
    {
        static VirtualItem Item(string itemId) => SoomlaStore.items.GetValueOrDefault(itemId) ?? throw new VirtualItemNotFoundException(itemId);
        public static int GetItemBalance(string itemId) => PlayerPrefs.GetInt("soomla.balance." + Item(itemId).ItemId);
        /// <summary>
        /// In SOOMLA a market purchase finishes later through store events; here BuyItem credits
        /// the pack before it returns, or never.
        /// </summary>
        public static void BuyItem(string itemId)
        {
            var pack = (VirtualCurrencyPack)Item(itemId);
            Debug.Log("Billing: " + itemId + (SoomlaStore.BillingPays ? " paid" : " not paid"));
            if (SoomlaStore.BillingPays) GiveItem(pack.CurrencyItemId, pack.CurrencyAmount);
        }
        internal static void GiveItem(string itemId, int amount)
        {
            PlayerPrefs.SetInt("soomla.balance." + itemId, GetItemBalance(itemId) + amount);
            PlayerPrefs.Save();
        }
    }

    public class VirtualItemReward : Reward
    {
        readonly string associatedItemId;
        readonly int amount;
        /// <summary>
        /// The name argument is ignored here, while SOOMLA's reward keeps it.
        /// </summary>
        public VirtualItemReward(string id, string name, string associatedItemId, int amount) : base(id)
        {
            this.associatedItemId = associatedItemId;
            this.amount = amount;
        }
        protected override void GiveInner() => StoreInventory.GiveItem(associatedItemId, amount);
    }
}
