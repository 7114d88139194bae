/*
 * Adds one battle to the stored totals of the player's starting guardian. The new totals are
 * computed in the constructor from the stored record, and Execute only writes them.
 */
using Mana.Repository.PlayerData;
using Mana.Model.Battle;
using Mana.Model.PlayerData;

namespace Mana.Service
{
	public class BattleStatisticsRegisterService
	{
		private UserBattleStatisticsRepository _userBattleStatisticsRepository;

		private UserBattleStatisticsModel _userBattleStatisticsModel;

		public BattleStatisticsRegisterService(BattleInfo battleInfo, bool isWon)
		{
			this._userBattleStatisticsRepository = new UserBattleStatisticsRepository();

			var guardianId = battleInfo.SelfUser.InitialGuardian.GuardianModel.ID;
			var oldModel = this._userBattleStatisticsRepository.CreateByGuardianId(guardianId);

			// Example: a stored record of 4 battles and 2 wins, plus a win, gives 5 and 3. With no
			// stored record, id stays 0u and the totals are 1 battle and 1 or 0 wins.
			var battleNum = 1;
			var winNum = isWon ? 1 : 0;
			uint id = 0u;
			if (oldModel != null)
			{
				id = oldModel.ID;
				battleNum += oldModel.BattleNum;
				winNum += oldModel.WinNum;
			}

			this._userBattleStatisticsModel = new UserBattleStatisticsModel(id, guardianId, battleNum, winNum);
		}

		public void Execute(MIDEFEN.Repository.IStorableDaoTransaction tx)
		{
			this._userBattleStatisticsRepository.Store(this._userBattleStatisticsModel, tx);
		}
	}
}
