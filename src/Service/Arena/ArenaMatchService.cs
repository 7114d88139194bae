using Mana.Model.Arena;
using Mana.Model.PlayerData;
using Mana.Model.MasterData;
using Mana.Repository.PlayerData;
using MIDEFEN.Repository;

namespace Mana.Service.Arena
{
	/// <summary>
	/// 闘技場の戦闘サービス
	/// </summary>
	public class ArenaMatchService
	{
		/// <summary>
		/// ユーザー闘技場の挑戦データリポジトリ
		/// </summary>
		UserArenaChallengeRepository _userArenaChallengeRepository;

		public ArenaMatchService()
		{
			_userArenaChallengeRepository = new UserArenaChallengeRepository();
		}

		/// <summary>
		/// 設定した勝利数・敗北数と、現在保存している勝利数・敗北数が等しく、
		/// 試合結果送信可能であることを確認する
		/// </summary>
		/// <param name="startingWinNum">戦闘開始時の勝利数</param>
		/// <param name="startingLoseNum">戦闘開始時の敗北数</param>
		/// <returns>
		/// true = 送信可能
		/// false = 送信不可能
		/// </returns>
		public bool CanSendResult(int startingWinNum, int startingLoseNum)
		{
			// The stored challenge record is compared with the counts taken when the battle
			// started.
			UserArenaChallengeModel userArenaChallenge = _userArenaChallengeRepository.CreateSingleOrDefault();

			// A change in either count since the battle started refuses the send.
			if (userArenaChallenge.WinCount != startingWinNum ||
				userArenaChallenge.LoseCount != startingLoseNum)
			{
				return false;
			}

			return true;
		}
	}
}
