/*
 * Holds one purchasable item set: its ordering, the amount in the set, its image, and flags for
 * whether it can be bought and whether it is first-time only. A product ID and price data are not
 * constructor arguments; SetSakashoProductId and SetPrice fill them in afterwards. GetPriceText
 * reads the price data to build its display string, so it should be called after SetPrice.
 */
using System;


namespace Mana.Model.MasterData
{
    public class ProductItemSetModel
    {
        public ProductItemSetModel() { }

        public ProductItemSetModel(uint id, uint labelId, int dispOrder, int amountInSet, uint imageId, bool isPurchasable, bool isFirstTimeOnly, string name)
        {
            this.ID = id;
            this.LabelId = labelId;
            this.DispOrder = dispOrder;
            this.AmountInSet = amountInSet;
            this.ImageId = imageId;
            this.IsPurchasable = isPurchasable;
            this.IsFirstTimeOnly = isFirstTimeOnly;
            this.Name = name;
        }

        public uint ID { get; private set; }
        public uint LabelId { get; private set; }
        public int DispOrder { get; private set; }
        public int AmountInSet { get; private set; }
        public uint ImageId { get; private set; }
        /// <summary>
        /// 購入可能か
        /// </summary>
        public bool IsPurchasable { get; private set; }
        public bool IsFirstTimeOnly { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// Stays 0 until SetSakashoProductId is called, and Price, PriceAmountMicros and
        /// CurrencyCode stay at their defaults until SetPrice is called.
        /// </summary>
        public uint SakashoProductId { get; private set; }
        public decimal Price { get; private set; }
        public decimal PriceAmountMicros { get; private set; }
        public string CurrencyCode { get; private set; }

        public void SetSakashoProductId(uint sakashoProductId)
        {
            this.SakashoProductId = sakashoProductId;
        }

        public void SetPrice(decimal priceAmountMicros, string currencyCode)
        {
            this.PriceAmountMicros = priceAmountMicros;
            // Price is the micro-unit amount divided by one million; for example, 120000000 gives
            // 120 and 990000 gives 0.99.
            this.Price = priceAmountMicros / 1000000m;
            this.CurrencyCode = currencyCode;
        }

        public string GetPriceText()
        {
            // The format keeps up to six decimals and drops trailing zeros, so 120 prints as "120"
            // and 0.99 as "0.99".
            string money = this.Price.ToString("0.######");

            // Yen prices get the yen sign as a suffix, as in "120円", while any other code goes in
            // front, as in "USD 0.99".
            if("JPY".Equals(CurrencyCode))
            {
                return string.Format("{0}円", money);
            }
            return string.Format("{1} {0}", money, CurrencyCode);
        }

        public string GetAmountText()
        {
            return string.Format("x{0}", this.AmountInSet);
        }
    }
}
