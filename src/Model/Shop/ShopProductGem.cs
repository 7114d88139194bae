/*
 * Wraps one shop DAO entry as a gem product for the shop interface. With an entry, the id, name,
 * description, stock and price come from it. The second constructor builds an entry-less product
 * from plain values, which are kept in the _debug_ fields, and each getter falls back to those
 * when entry is null. Type, currency, availability and thumbnail are fixed values in either case.
 * ItemName also removes a trailing bracketed part from the entry's name.
 */
using System;
using Mana.Dao.MutableDao;
using Mana.Library;
using Mana.TransactionObject;

namespace Mana.Model.Shop
{
    public class ShopProductGem : IShopProduct
    {
        public ShopProductGem(ShopProductsDaoEntry inEntry)
        {
            // Only the entry is kept; the _debug_ fields keep their initial values and are never
            // read while entry is set.
            entry = inEntry;
        }

        public ShopProductGem(uint inProductID, string inName, string inDescription, uint inPrice, uint inRest)
        {
            // entry stays null, so every getter below returns these values instead of DAO data.
            _debug_ProductID = inProductID;
            _debug_Name = inName;
            _debug_Description = inDescription;
            _debug_Rest = inRest;
            _debug_Price = inPrice;
        }

        public uint ProductID
        {
            get
            {
                if (entry != null)
                {
                    // entry.ID is cast to uint, so the getter returns whatever that cast produces
                    // from the DAO value.
                    return (uint)entry.ID;
                }
                return _debug_ProductID;
            }
        }

        public string ItemName
        {
            get
            {
                if (entry != null)
                {
                    // The search is for the last " ( " (space, bracket, space). For example, "Gem
                    // Pack ( 100 )" gives "Gem Pack".
                    string nameWithoutNumber = entry.Name;
                    //「 」でgem数が含まれているので省く必要があります
                    int index = nameWithoutNumber.LastIndexOf(" ( ");
                    // index > 0 skips the cut when the pattern is missing (-1) or sits at the very
                    // start (0); in both cases the full name is returned.
                    if (index > 0)
                    {
                        string result = entry.Name.Substring(0, index);
                        return result;
                    }
                    return nameWithoutNumber;
                }
                // Reached only when entry is null, so this always yields _debug_Name.
                return entry != null ? entry.Name : _debug_Name;
            }
        }

        public string Description
        {
            get { return entry != null ? entry.Description : _debug_Description; }
        }

        public ShopProductType ItemType
        {
            get { return ShopProductType.Gem; }
        }

        public string ThumbnailPath
        {
            // Gem products have no thumbnail path; the value is always an empty string.
            get { return string.Empty; }
        }

        public uint Rest
        {
            get { return entry != null ? entry.Rest : _debug_Rest; }
        }

        public uint Price
        {
            get { return entry != null ? entry.Price : _debug_Price; }
        }

        public CurrencyID Currency
        {
            // Always billed as an in-app purchase, in both construction modes.
            get { return CurrencyID.In_App; }
        }

        public ShopProductAvailability Availability
        {
            get
            {
                // Always reported as available; stock in Rest is not checked here.
                return ShopProductAvailability.Available;
            }
        }

        private uint _debug_ProductID = 0;
        private string _debug_Name = String.Empty;
        private string _debug_Description = String.Empty;
        /// <summary>
        /// Defaults used only by the entry-less path when the constructor doesn't override them;
        /// Rest starts at uint.MaxValue and Price at 10.
        /// </summary>
        private uint _debug_Rest = uint.MaxValue;
        private uint _debug_Price = 10;
        private ShopProductsDaoEntry entry = null;

        public override string ToString()
        {
            return string.Format("[ShopProductGem: ProductID={0}, ItemName={1}, Description={2}, ItemType={3}, ThumbnailPath={4}, Rest={5}, Price={6}, Currency={7}, Availability={8}]", ProductID, ItemName, Description, ItemType, ThumbnailPath, Rest, Price, Currency, Availability);
        }
    }
}
