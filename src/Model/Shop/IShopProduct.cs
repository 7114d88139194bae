/*
 * Read-only shop product view; Price is a uint counted in the CurrencyID given by Currency, and
 * Availability reports a ShopProductAvailability value.
 */
namespace Mana.Model.Shop
{
    public interface IShopProduct
    {
        uint ProductID { get; }

        string ItemName { get; }

        string Description { get; }

        ShopProductType ItemType { get; }

        string ThumbnailPath { get; }

        uint Rest { get; }

        uint Price { get; }

        TransactionObject.CurrencyID Currency { get; }

        ShopProductAvailability Availability { get; }
    }
}
