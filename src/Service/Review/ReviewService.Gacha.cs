using System.Linq;
using MIDEFEN.Repository;
using Mana.Model.Card;
using Mana.Model.Gacha;
using Mana.Model.PlayerData;

namespace Mana.Service.Review
{
	/// <summary>
	/// The gacha condition of the review induction (with the gacha results).
	/// </summary>
	public partial class ReviewService
	{
		/// <summary>
		/// ガチャでレジェンドのカードを引いた時にガチャ条件のフラグを立てる。
		/// </summary>
		public void CheckAndSaveGachaReviewTrigger(GachaResult gachaResult, UserProfileModel userProfile, IStorableDaoTransaction tx)
		{
			var hasLegendary = gachaResult.Inventories.Any(inventory =>
			{
				var cardInfo = CardInfo.Create((uint)inventory.ItemId);
				return cardInfo != null && (uint)cardInfo.Rarity == Mana.Model.Config.Card.Rarity.LEGENDARY;
			});
			if (!hasLegendary || !_variousRepository.IsReviewInductionActive() || userProfile.ReviewCardConditionFlg)
			{
				return;
			}
			// On the draw's own profile: the draw stores it again in the same transaction (coin and free draws).
			userProfile.SetReviewCardConditionFlg(true);
			_userProfileRepository.Store(userProfile, tx);
		}
	}
}
