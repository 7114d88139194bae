/*
 * Available is 0 and so the default; three uint-backed members follow.
 */
namespace Mana.Model.Shop
{
    public enum ShopProductAvailability : uint
	{
		Available,

		NotEnoughGem,

		NotEnoughGold,

		LimitedInEditor,
	}
}
