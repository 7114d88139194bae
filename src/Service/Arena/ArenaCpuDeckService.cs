/*
 * Picks a random CPU opponent deck for the arena. The repository created in the constructor
 * supplies the list of valid deck models. One model is chosen at random and wrapped in a new
 * ArenaCpuDeck.
 */
using Mana.Library;
using Mana.Model.Arena;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Service.Arena
{
	/// <summary>
	/// 闘技場のCPU対戦配置データサービス
	/// </summary>
	public class ArenaCpuDeckService
	{

		/// <summary>
		/// CPU対戦配置データリポジトリ
		/// </summary>
		ArenaCpuDeckRepository _arenaCpuDeckRepository;

		public ArenaCpuDeckService()
		{
			_arenaCpuDeckRepository = new ArenaCpuDeckRepository();

		}

		/// <summary>
		/// ランダムにCPU配置データを取得する
		/// </summary>
		/// <returns>
		/// 取得したArenaCpuTeamデータ
		/// </returns>
		public ArenaCpuDeck SearchRandomCpuDeck()
		{
			var model = _SearchRandomCpuDeckModel();

			var cpuDeck = _CreateArenaCpuDeck(model);

			return cpuDeck;
		}

		private ArenaCpuDeck _CreateArenaCpuDeck(ArenaCpuDeckModel arenaCpuModel)
		{
			return new ArenaCpuDeck(arenaCpuModel);
		}

		//ランダムにデータを取得
		private ArenaCpuDeckModel _SearchRandomCpuDeckModel()
		{
			// The valid list is fetched from the repository again on every call rather than cached
			// in this service.
			var dataList = _arenaCpuDeckRepository.CreateValidCpuDeckList();
			return dataList.RandomElementAt();
		}
	}
}
