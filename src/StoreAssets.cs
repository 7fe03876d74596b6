/*
 * Declares the store catalogue that SoomlaStore.Initialize reads: one gold currency and three
 * packs that credit 2,000, 11,000 and 50,000 of it, each linked to the currency through
 * GOLD_CURRENCY_ITEM_ID.
 */
namespace Soomla.Store.ValmeraAssets
{
    public class StoreAssets : IStoreAssets
    {
        public const string GOLD_CURRENCY_ITEM_ID = "gold_currency_id";

        public VirtualCurrency[] GetCurrencies()
        {
            return new[] { new VirtualCurrency(GOLD_CURRENCY_ITEM_ID) };
        }
        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            return new[]
            {
                new VirtualCurrencyPack("gold_pack_1_id", 2000, GOLD_CURRENCY_ITEM_ID),
                new VirtualCurrencyPack("gold_pack_2_id", 11000, GOLD_CURRENCY_ITEM_ID),
                new VirtualCurrencyPack("gold_pack_3_id", 50000, GOLD_CURRENCY_ITEM_ID)
            };
        }
    }
}
