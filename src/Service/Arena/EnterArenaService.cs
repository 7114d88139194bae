/*
 * Records the user's arena entry. The repository and entry time are fixed at construction, and
 * Execute passes that time together with the caller's transaction to the repository's EnterArena.
 */
using System;

using Mana.Repository.PlayerData;
using MIDEFEN.Repository;

namespace Mana.Service.Arena
{
	/// <summary>
	/// 闘技場に入場をするサービス
	/// （勝利数、ランクが全て0に記録される）
	/// </summary>
	public class EnterArenaService
	{

		/// <summary>
		/// ユーザー闘技場の挑戦データリポジトリ
		/// </summary>
		UserArenaChallengeRepository _userArenaChallengeRepository;

		/// <summary>
		/// 闘技場へ入場をする日付と時間（現在または、サーバーから現在の時間を取得して設定）
		/// </summary>
		DateTime _enterDateTime;


		public EnterArenaService(UserArenaChallengeRepository userArenaChallengeRepository, DateTime enterDateTime)
		{
			_userArenaChallengeRepository = userArenaChallengeRepository;
			_enterDateTime = enterDateTime;
		}

		/// <summary>
		/// サービスを実行する
		/// </summary>
		public void Execute(IStorableDaoTransaction tx)
		{
			// The transaction comes from the caller, and this method neither commits nor disposes
			// it.
			_userArenaChallengeRepository.EnterArena(_enterDateTime, tx);
		}
	}
}
