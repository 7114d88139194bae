using MIDEFEN.Domain.TransactionObject.Response;
using MIDEFEN.Domain.TransactionObject.SakashoEntryContainers;

namespace MIDEFEN.Domain.TransactionObject.SakashoGetAchievement
{
	/// <summary>
	/// The achievements' prizes, and whether the player received each.
	/// </summary>
	public class AchievementPrizeEntryContainer : EntryContainer<AchievementPrize>
	{
	}
}
