using System.Linq;
using Mana.Model;
using Mana.Model.Mission;
using Mana.Model.PlayerData;

namespace Mana.Service.Mission.MissionChecker
{
	/// <summary>
	/// The checker of a condition over the challengeable missions of that condition. A mission's ConditionArg1,
	/// when set, narrows what counts: the stage ID for StageClear, the battle type for ContinuousWinNum, the card
	/// rarity for CardGet, and "free" or "paid" for GachaExecute. Conditions counted in battle (BattlePlay,
	/// TotalDamage, ...) move nothing here.
	/// </summary>
	public static class MissionCheckerFactory
	{
		private static bool ArgIs(UserMissionModel model, string value)
		{
			var arg = model.MissionModel.ConditionArg1;
			return string.IsNullOrEmpty(arg) || arg == "0" || arg == value;
		}

		public static IMissionChecker Create(MissionConditionType conditionType, UserMissionCollection collection, IMissionCheckerParameter parameter)
		{
			IMissionChecker checker;
			switch (conditionType)
			{
				case MissionConditionType.DeckSave:
				case MissionConditionType.SellCard:
				case MissionConditionType.SNSMigrate:
				case MissionConditionType.EnterArena:
					checker = new CountMissionChecker((p, m) => 1);
					break;
				case MissionConditionType.TotalGetDust:
					checker = new CountMissionChecker((p, m) => ((TotalGetDustMissionParameter)p).DustNum);
					break;
				case MissionConditionType.CardGet:
					checker = new CountMissionChecker((p, m) =>
					{
						var card = (CardGetMissionParameter)p;
						return ArgIs(m, card.CardInfo.Rarity.ToString()) ? card.Num : 0;
					});
					break;
				case MissionConditionType.GachaExecute:
					checker = new CountMissionChecker((p, m) => ArgIs(m, ((GachaExecuteMissionParameter)p).IsFree ? "free" : "paid") ? 1 : 0);
					break;
				case MissionConditionType.StageClear:
					checker = new CountMissionChecker((p, m) => ArgIs(m, ((StageClearMissionParameter)p).StageId.ToString()) ? 1 : 0);
					break;
				case MissionConditionType.RankUp:
					checker = new ReachMissionChecker((p, m) => (int)((RankUpMissionParameter)p).Rank);
					break;
				case MissionConditionType.ContinuousWinNum:
					checker = new ReachMissionChecker((p, m) =>
					{
						var wins = (ContinuousWinNumMissionParameter)p;
						return ArgIs(m, ((int)wins.BattleType).ToString()) ? wins.ContinuousWinNum : 0;
					});
					break;
				default:
					checker = new CountMissionChecker((p, m) => 0);
					break;
			}
			var targets = collection.ChallengableList.Where(model => model.MissionModel.MissionConditionType == conditionType);
			checker.Initialize(targets, parameter);
			return checker;
		}
	}
}
