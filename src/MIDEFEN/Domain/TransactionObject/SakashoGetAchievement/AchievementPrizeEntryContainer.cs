using MIDEFEN.Domain.TransactionObject.Response;
using MIDEFEN.Domain.TransactionObject.SakashoEntryContainers;

namespace MIDEFEN.Domain.TransactionObject.SakashoGetAchievement
{
	/// <summary>
	/// The player's achievement prizes, received or not.
	/// </summary>
	public class AchievementPrizeEntryContainer : EntryContainer<AchievementPrize>
	{
	}
}
