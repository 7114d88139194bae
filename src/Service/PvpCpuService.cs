/*
 * Finds a CPU opponent among the repository's CPU rows and wraps it, with the title its TitleId
 * names, into a PvpCpuUser. The random and rank searches draw from rank-battle CPUs; the rate
 * search reads one event match's event-battle CPUs and takes one best row without chance.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.MasterContext;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Model.Profile;
using Mana.Repository.MasterData;

namespace Mana.Service
{
	/// <summary>
	/// 対戦相手のCPUユーザーを探す。
	/// Only CPU rows marked valid are candidates; each search returns null when there is none.
	/// </summary>
	public class PvpCpuService
	{
		/// <summary>
		/// Static, so every instance draws from one shared sequence.
		/// </summary>
		private static readonly System.Random _random = new System.Random();

		private PvpCpuRepository _pvpCpuRepository;
		private TitleRepository _titleRepository;

		public PvpCpuService()
		{
			_pvpCpuRepository = new PvpCpuRepository();
			_titleRepository = new TitleRepository(MasterContextMap.Default);
		}

		/// <summary>
		/// ランダムなCPU (ランクマッチのCPUから)
		/// </summary>
		public PvpCpuUser SearchRandomCpuUser()
		{
			return _Create(_Pick(_pvpCpuRepository.CreateValidCpuList(BattleType.RankBattle)));
		}

		/// <summary>
		/// 同じランクのCPU、いなければランクの最も近いCPU
		/// </summary>
		public PvpCpuUser SearchByRank(uint rankId)
		{
			var cpuList = _pvpCpuRepository.CreateValidCpuList(BattleType.RankBattle);
			if (cpuList.Count == 0)
			{
				return null;
			}
			// Distances use long so ranks below rankId don't wrap: with rankId 5 and CPUs at ranks
			// 3, 7 and 8, distances are 2, 2 and 3, so the pick is random between 3 and 7.
			var closest = cpuList.Min(cpu => System.Math.Abs((long)cpu.RankId - rankId));
			return _Create(_Pick(cpuList.Where(cpu => System.Math.Abs((long)cpu.RankId - rankId) == closest).ToList()));
		}

		/// <summary>
		/// イベントマッチのCPUのうちレートの最も近いCPU (同じ差ならランクの近い方)
		/// </summary>
		public PvpCpuUser SearchClosestRateCpuUser(uint rankId, int rate, uint eventMatchId)
		{
			var cpuList = _pvpCpuRepository.CreateValidCpuList(BattleType.EventBattle, eventMatchId);
			if (cpuList.Count == 0)
			{
				return null;
			}
			// Ties on rate distance fall to rank distance, then to list order, since OrderBy is
			// stable.
			var best = cpuList
				.OrderBy(cpu => System.Math.Abs((long)cpu.Rate - rate))
				.ThenBy(cpu => System.Math.Abs((long)cpu.RankId - rankId))
				.First();
			return _Create(best);
		}

		private PvpCpuModel _Pick(List<PvpCpuModel> cpuList)
		{
			return cpuList.Count == 0 ? null : cpuList[_random.Next(cpuList.Count)];
		}

		private PvpCpuUser _Create(PvpCpuModel model)
		{
			if (model == null)
			{
				return null;
			}
			return new PvpCpuUser(model, _titleRepository.CreateById(model.TitleId));
		}
	}
}
