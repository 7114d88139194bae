/*
 * Keeps a static catalogue of shop products grouped by product type. UpdateProductList rebuilds it
 * from the ShopProductsDao entries of the current transaction, wrapping each type-0 entry in a
 * ShopProductGem. GetProducts returns the live list for a type and creates it when missing, and
 * GetProdcut searches all lists by product id. Callers must run UpdateProductList after the DAO
 * holds data; before that, every list is empty and every lookup returns null.
 */
using System;
using System.Collections.Generic;
using Mana.Dao.MutableDao;
using Mana.TransactionObject;

namespace Mana.Model.Shop
{
    public class ShopModel
    {
        /// <summary>
        /// Static and shared by every caller; the lists handed out by GetProducts are these same
        /// objects, so changes to them are visible everywhere.
        /// </summary>
        private static Dictionary<ShopProductType, List<IShopProduct>> _shopProductTypeToShopProductList = new Dictionary<ShopProductType, List<IShopProduct>>();

        public static void UpdateProductList()
        {
            // Clearing first means a second call rebuilds the catalogue instead of appending
            // duplicates; any list a caller got earlier is dropped from the dictionary.
            _shopProductTypeToShopProductList.Clear();

            ShopProductsDao shopProductsDao = TeldaRel.Transaction.Dao.GetInstance<ShopProductsDao>();
            if (shopProductsDao == null)
            {
                // A missing DAO is a hard failure, and by then the catalogue is already empty
                // because of the Clear above.
                throw new Exception("ShopProductsDao hasn't created yet");
            }

            List<ShopProductsDaoEntry> shopProductList = shopProductsDao.Entries<ShopProductsDaoEntry>();
            foreach (var shopProduct in shopProductList)
            {
                switch (shopProduct.ProductType)
                {
                    // Product type 0 is the only type handled and becomes a gem product; every
                    // other value raises an assertion and is left out of the catalogue.
                    case 0u:
                        {
                            // GetProducts creates the Gem list on first use, so the Add below goes
                            // straight into the cached list.
                            var gemItems = GetProducts(ShopProductType.Gem);
                            gemItems.Add(new ShopProductGem(shopProduct));
                        }
                        break;
                    default:
                        MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "invalid productType = " + shopProduct.ProductType);
                        break;
                }
            }
        }

        /// <summary>
        /// Never returns null: an unknown type gets a new empty list that is also stored. The
        /// returned list is the cached one, not a copy.
        /// </summary>
        public static List<IShopProduct> GetProducts(ShopProductType inType)
        {
            if (!_shopProductTypeToShopProductList.ContainsKey(inType))
            {
                _shopProductTypeToShopProductList.Add(inType, new List<IShopProduct>());
            }

            List<IShopProduct> products = _shopProductTypeToShopProductList[inType];

            return products;
        }

        /// <summary>
        /// Checks each type's list in dictionary order and returns the first product with a
        /// matching id, or null when none matches or the catalogue is empty.
        /// </summary>
        public static IShopProduct GetProdcut(uint productID)
        {
            IShopProduct product = null;
            foreach (var productList in _shopProductTypeToShopProductList.Values)
            {
                product = productList.Find(n => n.ProductID == productID);
                if (product != null)
                {
                    break;
                }
            }

            return product;
        }
    }
}
