/*
 * Gem is the only member and, at 0, the default.
 */
namespace Mana.Model.Shop
{
    public enum ShopProductType : uint
	{
		Gem,
	}
}
