/*
 * Pairs a CPU opponent's master row with the title shown for it. The constructor stores both
 * references as given, null included.
 */
using Mana.Model.MasterData;

namespace Mana.Model.Profile
{
	/// <summary>
	/// 対戦相手になるCPUユーザー: CPUのマスターデータと表示する称号
	/// </summary>
	public class PvpCpuUser
	{
		public PvpCpuUser(PvpCpuModel pvpCpuModel, TitleModel currentTitleModel)
		{
			PvpCpuModel = pvpCpuModel;
			CurrentTitleModel = currentTitleModel;
		}

		public PvpCpuModel PvpCpuModel { get; private set; }

		public TitleModel CurrentTitleModel { get; private set; }
	}
}
