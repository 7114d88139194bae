using System;
using System.Collections.Generic;
using System.Linq;

using PreferenceAccessor;

using MIDEFEN.Repository;
using Mana.Framework.GameComponent;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using Mana.Service.Colosseum;
using Mana.MasterContext;
using Mana.Service.Mission.MissionChecker;
using Mana.Library;
using Mana.Model.Mission;
using Mana.Scene.Mission.Manager;
using Mana.Model.MasterData;
using Mana.Model.UserItem;

namespace Mana.Service
{
	/// <summary>
	/// Service executiong userProfile process
	/// ユーザープロフィールに関する処理をまとめたサービスクラス
	/// </summary>
	public class UserProfileService {

		/// <summary>
		/// ユーザープロフィールリポジトリ
		/// </summary>
		private UserProfileRepository _userProfileRepository;

		/// <summary>
		/// 称号マスターリポジトリ
		/// </summary>
		private TitleRepository _titleRepository;

		/// <summary>
		/// ユーザー称号リポジトリ
		/// </summary>
		private UserTitleRepository _userTitleRepository;

		/// <summary>
		/// ランクマッチサービス
		/// </summary>
		private RankMatchService _rankMatchService;

		/// <summary>
		/// ランクレポジトリ
		/// </summary>
		private RankRepository _rankRepository;
		/// <summary>
		/// Gacha tickets are kept as user items, not as profile fields.
		/// </summary>
		private UserItemRepository _userItemRepository;

		/// <summary>
		/// データ生成や何かのために初期化
		/// </summary>
		public UserProfileService()
		{
			_userProfileRepository = new UserProfileRepository();
			_titleRepository = new TitleRepository (MasterContextMap.Default);
			_userTitleRepository = new UserTitleRepository();
			// Only CurrentRankMatch and FindOrCreateUserRankMatchModel are called on this
			// instance.
			_rankMatchService = new RankMatchService (null,null,null);
			_rankRepository = new RankRepository (MasterContextMap.Default);
			_userItemRepository = new UserItemRepository ();
		}

		/// <summary>
		/// ユーザープロフィールがあるか？
		/// </summary>
		public bool HasUserProfile()
		{
			return _userProfileRepository.CreateSingleOrDefault () != null;
		}

		/// <summary>
		/// ユーザープロフィールが取得する
		/// </summary>
		/// <returns>ユーザープロフィールモデル</returns>
		public UserProfileModel GetUserProfileModel()
		{
			// Returns null when no profile exists yet.
			return _userProfileRepository.CreateSingleOrDefault ();
		}

		/// <summary>
		/// 現在のユーザープロフィールを取得する。
		/// </summary>
		/// <returns>ユーザープロフィール</returns>
		public UserProfile CreateCurrentUserProfile () {
			// ユーザープロフィールを取得
			var userProfileModel = _userProfileRepository.CreateSingleOrDefault ();
			// 現在の称号を取得
			var currentTitleModel = _titleRepository.CreateById (userProfileModel.TitleID);
			// ユーザー称号リストを取得
			var userTitleModelList = _userTitleRepository.CreateAll ();
			// Titles are ordered by user title row ID, not by title ID.
			List<TitleModel> titleModelList = new List<TitleModel> ();
			// 獲得している称号リスト
			foreach (var userTitleModel in userTitleModelList.OrderBy((userTitleModel) => userTitleModel.ID)) {
				titleModelList.Add (_titleRepository.CreateById (userTitleModel.TitleId));
			}

			return new UserProfile(userProfileModel,currentTitleModel,titleModelList);
		}

		/// <summary>
		///現在のユーザーのランクを取得する。
		/// </summary>
		/// <param name="now">Now.</param>
		public RankModel CreateCurrentUserRank(DateTime now)
		{
			//現在の開催ランクマッチを取得
			var curretRankMatchModel = _rankMatchService.CurrentRankMatch (now);

			//今期のランクマッチ情報を取得（今期のランク情報を取得）
			var userRankMatchModel = _rankMatchService.FindOrCreateUserRankMatchModel (curretRankMatchModel.ID);

			//ユーザー取得したランクのマスターデータを取得
			var rankModel = _rankRepository.CreateById (userRankMatchModel.Rank);

			// The rank is read from the user's record for the rank match active at now.
			return rankModel;
		}

		/// <summary>
		/// ダストの増加
		/// </summary>
		/// <param name="dustNum">Dust number.</param>
		/// <param name="tx">Tx.</param>
		public void GiveDust(int dustNum,IStorableDaoTransaction tx)
		{
			// Dust mission progress is recorded and saved in the same transaction before the dust
			// is added.
			GameSingleton<MissionManager>.Instance.CheckAndProgress (
				MissionConditionType.TotalGetDust, 
				new TotalGetDustMissionParameter(dustNum));
			GameSingleton<MissionManager>.Instance.Save (tx);

			_userProfileRepository.GiveDust (dustNum, tx);
		}


		/// <summary>
		/// コインの増加
		/// </summary>
		/// <param name="coinNum">Coin number.</param>
		/// <param name="tx">Tx.</param>
		public void GiveCoin(int coinNum , IStorableDaoTransaction tx)
		{
			// Unlike dust, coins trigger no mission progress. The amount is passed on as given.
			_userProfileRepository.GiveCoin (coinNum, tx);
		}


		/// <summary>
		/// 闘技場コインの増加
		/// </summary>
		public void GiveArenaChip(int arenaChipNum, IStorableDaoTransaction tx)
		{
			_userProfileRepository.GiveArenaChip (arenaChipNum, tx);
		}

		/// <summary>
		/// 闘技場コインの消費
		/// </summary>
		public void RemoveArenaChip(int arenaChipNum, IStorableDaoTransaction tx)
		{
			_userProfileRepository.RemoveArenaChip (arenaChipNum, tx);
		}

		/// <summary>
		/// 天恵券の増加
		/// </summary>
		/// <param name="ticketId">Ticket identifier.</param>
		/// <param name="ticketNum">Ticket number.</param>
		/// <param name="tx">Tx.</param>
		public void GiveGachaTicket(uint ticketId, int ticketNum , IStorableDaoTransaction tx)
		{
			// Tickets are keyed by ticket ID together with the GachaTicket item type.
			this._userItemRepository.GiveByItemeIdAndType (ticketId, UserItemType.GachaTicket, ticketNum, tx);
		}

		/// <summary>
		/// 天恵券の消費
		/// </summary>
		/// <param name="ticketId">Ticket identifier.</param>
		/// <param name="ticketNum">Ticket number.</param>
		/// <param name="tx">Tx.</param>
		public void ConsumeGachaTicket(uint ticketId, int ticketNum , IStorableDaoTransaction tx)
		{
			// The amount and the ID are passed on as given.
			this._userItemRepository.ConsumeByItemeIdAndType (ticketId, UserItemType.GachaTicket, ticketNum, tx);
		}


		/// <summary>
		/// ダストの減少
		/// </summary>
		/// <param name="dustNum">Dust number.</param>
		/// <param name="tx">Tx.</param>
		public void RemoveDust(int dustNum , IStorableDaoTransaction tx)
		{
			// The amount is passed on as given.
			_userProfileRepository.RemoveDust (dustNum, tx);
		}


		/// <summary>
		/// 称号id指定で称号を得る
		/// </summary>
		/// <param name="titleId">称号ID</param>
		/// <param name="tx">Transaction　データベースのアクセスに必要なもの</param>
		public void GiveTitleByTitleId(uint titleId, IStorableDaoTransaction tx) {
			_userTitleRepository.GiveByTitleId (titleId, tx);
		}

		/// <summary>
		/// 旧称号を新しい称号IDで上書きする
		/// </summary>
		/// <param name="titleId">新しい称号ID</param>
		/// <param name="tx">更新情報</param>
		public void UpdateTitleByTitleId (uint titleId, IStorableDaoTransaction tx) {
			// Replaces an owned title of the same kind with the new ID.
			_userTitleRepository.UpdateSameTitleByTitleId (titleId, tx);
		}

		/// <summary>
		/// 引数の称号を所持しているかをチェックする。
		/// </summary>
		/// <returns><c>true</c>, if by title identifier was heased, <c>false</c> otherwise.</returns>
		/// <param name="titleId">Title identifier.</param>
		public bool HasByTitleId(uint titleId)
		{
			return _userTitleRepository.HasByTitleId (titleId);
		}

		/// <summary>
		/// 現在の称号を変更する。
		/// </summary>
		/// <param name="newTitleId">New title identifier.</param>
		public void ChangeTitle(uint newTitleId, IStorableDaoTransaction tx) {
			// First() throws if no profile exists. Whether the new title is owned is not checked
			// here.
			var userProfileModel = _userProfileRepository.CreateAll().First ();

			userProfileModel.SetTitleId (newTitleId);

			_userProfileRepository.Store (userProfileModel, tx);
		}

		/// <summary>
		/// ガチャを実行できるか
		/// </summary>
		public bool CanExecuteGacha()
		{
			// First() throws if no profile exists.
			var userProfileModel = _userProfileRepository.CreateAll().First();

			return userProfileModel.CanExecuteGacha();
		}

		/// <summary>
		/// 最後のバトルの日付を更新
		/// </summary>
		/// <param name="dateTime">Date time.</param>
		public void UpdateBattleDateTime(DateTime dateTime,IStorableDaoTransaction tx)
		{
			// The profile must exist, or the next line dereferences null.
			var userProfileModel = _userProfileRepository.CreateSingleOrDefault();
			userProfileModel.SetLastBattleDateTime (dateTime);
			_userProfileRepository.Store (userProfileModel, tx);
		}
	}
}
