using System.Linq;
using Mana.Framework.GameComponent;
using Mana.Model.Battle;
using Mana.Model.Mission;
using Mana.Scene.Mission.Manager;
using Mana.Service.Mission.MissionChecker;
using MIDEFEN.Repository;

namespace Mana.Service
{
	/// <summary>
	/// After a battle, progresses the missions that count battles and what the player did in them (from the
	/// battle's mission log) and saves them in the result's transaction.
	/// </summary>
	public class BattleMissionCheckService
	{
		private static readonly MissionConditionType[] LogConditionTypes =
		{
			MissionConditionType.TotalDamage,
			MissionConditionType.TotalHeal,
			MissionConditionType.CardDraw,
			MissionConditionType.CardUse,
			MissionConditionType.UnitDestroy,
			MissionConditionType.TerrainGenerate,
			MissionConditionType.TerrainDestroy,
			MissionConditionType.DamageAtOneBlow,
		};

		public void Check(BattleInfo battleInfo, bool isWon, IStorableDaoTransaction tx)
		{
			var missionManager = GameSingleton<MissionManager>.Instance;
			var isTutorial = battleInfo.InitParam != null && battleInfo.InitParam.IsTutorial;

			// A tutorial battle counts as a tutorial battle, not as a battle played.
			missionManager.CheckAndProgress(
				isTutorial ? MissionConditionType.TutorialBattlePlay : MissionConditionType.BattlePlay,
				new BattlePlayMissionParameter(battleInfo.Type, isWon));

			var logParameter = new BattleMissionLogMissionParameter(battleInfo.BattleMissionLogModel);
			foreach (var conditionType in LogConditionTypes)
			{
				missionManager.CheckAndProgress(conditionType, logParameter);
			}

			missionManager.Save(tx);
		}
	}
}
