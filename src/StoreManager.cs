/*
 * Defines the serializable data for store entries: a product id, a title, a description, a price
 * and a gain each given as a currency and a decimal amount, and promotional texts. The entries are
 * held in StoreItems on the StoreManager singleton.
 */
using System;
using System.Collections.Generic;

public class StoreManager : Singleton<StoreManager>
{
    [Serializable]
    public struct Cost
    {
        public CurrencyType Currency;
        public decimal Amount;
    }

    public enum CurrencyType
    {
        Real,
        Hard,
        Cash,
        Rest,
        Health,
        Moral
    }

    [Serializable]
    public struct PromotionalDetail
    {
        public string DiscountText;
        public string BannerText;
        public string BannerStyle;
    }

    [Serializable]
    public struct StoreItem
    {
        public string ProductID;
        public string Title;
        public string Description;
        /// <summary>
        /// Price and Gain share the Cost shape, so each side carries its own currency.
        /// </summary>
        public Cost Price;
        public Cost Gain;

        public PromotionalDetail PromoDetail;
    }

    public List<StoreItem> StoreItems;
}
