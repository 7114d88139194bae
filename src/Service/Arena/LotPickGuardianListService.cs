/*
 * Draws three guardian candidates for an arena pick and stores them as one record. Each candidate
 * comes from a two-step draw: first an alliance from the alliance lottery, then a guardian among
 * those of that alliance. The same weight list is used at both steps.
 */
using System.Collections.Generic;
using System.Linq;

using Mana.Model.Arena;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;

namespace Mana.Service.Arena
{
	public class LotPickGuardianListService
	{
		private UserArenaPickGuardianRepository _userArenaPickGuardianRepository;

		private List<GuardianModel> _guardianModelList;

		private List<ArenaPickGuardianWeightModel> _arenaPickGuardianWeightModelList;

		private AllianceLottery _allianceLottery;

		public LotPickGuardianListService(UserArenaPickGuardianRepository userArenaPickGuardianRepository, List<GuardianModel> guardianModelList, List<ArenaPickGuardianWeightModel> arenaPickGuardianWeightModelList)
		{
			this._userArenaPickGuardianRepository = userArenaPickGuardianRepository;
			this._guardianModelList = guardianModelList;
			this._arenaPickGuardianWeightModelList = arenaPickGuardianWeightModelList;
			// This is built once here and reused by every _LotGuardianId call, so its inputs stay
			// fixed for this instance's lifetime.
			this._allianceLottery = new AllianceLottery(this._guardianModelList, this._arenaPickGuardianWeightModelList);
		}

		public void Execute(MIDEFEN.Repository.IStorableDaoTransaction tx)
		{
			this._userArenaPickGuardianRepository.Store(new UserArenaPickGuardianModel(1u, this._LotGuardianId(), this._LotGuardianId(), this._LotGuardianId()), tx);
		}

		private uint _LotGuardianId()
		{
			uint allianceId = this._allianceLottery.Lot(true);
			// A new GuardianLottery is made for each draw because its pool depends on the alliance
			// just drawn.
			GuardianLottery guardianLottery = new GuardianLottery(this._guardianModelList.Where((GuardianModel guardianModel) => guardianModel.AllianceId == allianceId).ToList<GuardianModel>(), this._arenaPickGuardianWeightModelList);
			return guardianLottery.Lot(true).ID;
		}
	}
}
