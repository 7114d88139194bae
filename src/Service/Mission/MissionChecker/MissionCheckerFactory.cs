/*
 * Picks a checker for a condition type, gives it the challengeable missions of that type and the
 * parameter describing what happened, and returns it for the caller to Execute. Count checkers add
 * an amount per event; reach checkers raise progress to the highest value seen. Each lambda casts
 * the parameter to the class its condition expects, so a wrong parameter type fails with
 * InvalidCastException when the checker runs, not when it is created.
 */
using System.Linq;
using Mana.Model;
using Mana.Model.Card;
using Mana.Model.Mission;
using Mana.Model.PlayerData;

namespace Mana.Service.Mission.MissionChecker
{
	/// <summary>
	/// The checker of a condition over the challengeable missions of that condition. A mission's ConditionArg1,
	/// when set, narrows what counts: the stage ID for StageClear, the battle type for ContinuousWinNum, the card
	/// rarity for CardGet, "free" or "paid" for GachaExecute, the battle type for BattlePlay, and the card ID for
	/// CardUse, UnitDestroy, TerrainGenerate and TerrainDestroy. The conditions counted in battle read the battle's
	/// mission log (BattleMissionCheckService).
	/// </summary>
	public static class MissionCheckerFactory
	{
		/// <summary>
		/// A mission with no ConditionArg1, or with "0", counts every event; otherwise it counts
		/// only events whose value as a string equals the arg, so "3" on StageClear counts stage 3
		/// but not stage 13.
		/// </summary>
		private static bool ArgIs(UserMissionModel model, string value)
		{
			var arg = model.MissionModel.ConditionArg1;
			return string.IsNullOrEmpty(arg) || arg == "0" || arg == value;
		}

		/// <summary>
		/// Shared by the battle log conditions, whose parameter must be a
		/// BattleMissionLogMissionParameter.
		/// </summary>
		private static Mana.Model.Battle.MissionLog.BattleMissionLogModel Log(IMissionCheckerParameter parameter)
		{
			return ((BattleMissionLogMissionParameter)parameter).MissionLog;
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
						// Adds the number of cards got only when the mission's arg matches the
						// string form of the card's rarity; other missions get 0.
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
					// The rank reached becomes progress: with CurrentNum 5 and rank 8 the mission
					// moves by 3 to 8, and a lower rank does not move it.
					checker = new ReachMissionChecker((p, m) => (int)((RankUpMissionParameter)p).Rank);
					break;
				case MissionConditionType.ContinuousWinNum:
					checker = new ReachMissionChecker((p, m) =>
					{
						var wins = (ContinuousWinNumMissionParameter)p;
						// The battle type is compared as its integer value, so ConditionArg1 holds
						// a number.
						return ArgIs(m, ((int)wins.BattleType).ToString()) ? wins.ContinuousWinNum : 0;
					});
					break;
				case MissionConditionType.BattlePlay:
					checker = new CountMissionChecker((p, m) => ArgIs(m, ((int)((BattlePlayMissionParameter)p).BattleType).ToString()) ? 1 : 0);
					break;
				case MissionConditionType.TutorialBattlePlay:
					checker = new CountMissionChecker((p, m) => 1);
					break;
				case MissionConditionType.TotalDamage:
					checker = new CountMissionChecker((p, m) => Log(p).DamageToUnit + Log(p).DamageToGuardian);
					break;
				case MissionConditionType.TotalHeal:
					checker = new CountMissionChecker((p, m) => Log(p).HealToUnit + Log(p).HealToGuardian);
					break;
				case MissionConditionType.CardDraw:
					checker = new CountMissionChecker((p, m) => Log(p).CardDrawNum);
					break;
				case MissionConditionType.CardUse:
					// Each ID in the list is counted, so an ID listed three times adds 3 when the
					// arg matches it.
					checker = new CountMissionChecker((p, m) => Log(p).UsedCardIdList.Count(id => ArgIs(m, id.ToString())));
					break;
				case MissionConditionType.UnitDestroy:
					checker = new CountMissionChecker((p, m) => Log(p).DestroyedCardIdList.Count(id => ArgIs(m, id.ToString())));
					break;
				case MissionConditionType.TerrainGenerate:
					checker = new CountMissionChecker((p, m) => Log(p).UsedCardIdList.Count(id => ArgIs(m, id.ToString()) && CardInfo.Create(id).IsTerrain()));
					break;
				case MissionConditionType.TerrainDestroy:
					checker = new CountMissionChecker((p, m) => Log(p).DestroyedTerrainIdList.Count(id => ArgIs(m, id.ToString())));
					break;
				case MissionConditionType.DamageAtOneBlow:
					// The highest damage to a unit recorded in the battle; DefaultIfEmpty keeps
					// Max from throwing on an empty map and gives 0.
					checker = new ReachMissionChecker((p, m) => Log(p).CardStatusIdToDamageToUnit.Values.DefaultIfEmpty(0).Max());
					break;
				default:
					// Other condition types get a checker that moves nothing.
					checker = new CountMissionChecker((p, m) => 0);
					break;
			}
			// Initialize copies these targets to a list, so missions that become challengeable
			// later are not checked by this checker.
			var targets = collection.ChallengableList.Where(model => model.MissionModel.MissionConditionType == conditionType);
			checker.Initialize(targets, parameter);
			return checker;
		}
	}
}
