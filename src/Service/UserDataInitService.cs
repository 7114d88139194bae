/*
 * Creates a new player's starting records without any UI, and decides when and how to wipe them.
 * Execute writes the profile, decks, card possessions, titles and usable guardians in that order,
 * all under the caller's transaction. It does not check HasInitialized first, so callers must
 * decide whether seeding is needed. NeedReInitialize compares the profile's stored registration
 * time with a configured reinitialize date. ReInitializePlayerData clears every player repository
 * derived from a list of class names, except card possession.
 */
using System;
using System.Linq;

using MIDEFEN.Repository;
using Mana.GameComponent;
using Mana.Framework.GameComponent;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Repository;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.MasterContext;
using Mana.Library;

using PreferenceAccessor;

namespace Mana.Service
{
	/// <summary>
	/// Service for initializing user data.
	/// UIなしでユーザーデータを作成or上書きするService。
	/// </summary>
	public class UserDataInitService
	{
		///ユーザープロフィールリポジトリ
		private UserProfileRepository _userProfileRepository;

		///称号マスターリポジトリ
		private TitleRepository _titleRepository;

		///初期デッキマスターリポジトリ
		private InitDeckRepository _initDeckRepository;

		///ユーザーデッキリポジトリ
		private UserDeckRepository _userDeckRepository;

		///初期カード所持マスターリポジトリ
		private InitCardPossessionRepository _initCardPossessionRepository;

		///ユーザーカード所持リポジトリ
		private UserCardPossessionRepository _userCardPossessionRepository;

		///初期称号マスターリポジトリ
		private InitTitleRepository _initTitleRepository;

		///ユーザー称号リポジトリ
		private UserTitleRepository _userTitleRepository;

		///ユーザーが使用可能状態な守護獣一覧
		private UserUsableGuardianRepository _userUsableGuardianRepository;

		///初期化
		public UserDataInitService()
		{
			//ユーザープロフィールリポジトリ
			_userProfileRepository = new UserProfileRepository();
			//称号マスターリポジトリ
			_titleRepository = new TitleRepository (MasterContextMap.Default);
			//初期デッキマスターリポジトリ
			_initDeckRepository = new InitDeckRepository(MasterContextMap.Default);
			//初期称号マスターリポジトリ
			_initTitleRepository = new InitTitleRepository();
			//ユーザーデッキリポジトリ
			_userDeckRepository = new UserDeckRepository();
			//初期カード所持マスターリポジトリ
			_initCardPossessionRepository = new InitCardPossessionRepository();
			//ユーザーカード所持リポジトリ
			_userCardPossessionRepository = new UserCardPossessionRepository();
			//ユーザー称号リポジトリ
			_userTitleRepository = new UserTitleRepository();
			//ユーザーが使用可能状態な守護獣一覧
			_userUsableGuardianRepository = new UserUsableGuardianRepository();
		}

		/// <summary>
		/// Determines whether the user data has initialized.
		/// </summary>
		/// <returns><c>true</c> if has initialized; otherwise, <c>false</c>.</returns>
		public bool HasInitialized()
		{
			// Any stored profile row counts as initialized; the row's contents are not checked.
			return _userProfileRepository.CreateAll().Count > 0;
		}

		/// <summary>
		/// Determines whether reinitialize this instance.
		/// </summary>
		/// <returns><c>true</c> if this instance need re initialize; otherwise, <c>false</c>.</returns>
		public bool NeedReInitialize()
		{
			// With no profile there is nothing to wipe, and this check also keeps the First() call
			// below from throwing on an empty list.
			if (!HasInitialized())
			{
				return false;
			}

			//Userデータが作成された日時
			System.DateTime registeredDateTime = _userProfileRepository.CreateAll().First().RegisteredDateTime.ParseToUTC();
			//データ再初期化日時のDB上の値
			VariousRepository rep = new VariousRepository ();
			// Reads the configured reinitialize moment stored under this key in the various-values
			// repository.
			string reInitDateStr = rep.Value ("REINITIALIZE_DATE");
			System.DateTime reinitializeDate = reInitDateStr.ParseToUTC ();
			// Wipe only when the configured date has already passed and the profile was registered
			// before it. Example: registered on day 1 with reinitialize on day 5 gives true on day
			// 6 and false on day 4; a profile registered on day 7 gives false.
			bool reInit = reinitializeDate <= GameSingleton<TimeManager>.Instance.GetCurrentJSTTime() && registeredDateTime < reinitializeDate;

			return reInit;
		}

		/// <summary>
		/// データを初期化する。
		/// </summary>
		/// <param name="tx">Tx.</param>
		public void Execute(IStorableDaoTransaction tx)
		{
			//★ユーザープロフィール登録★
			_ExecuteUserProfile(tx);
			//★デッキ登録★
			_ExecuteDeck(tx);
			//★カード所持登録★
			_ExecuteCardPossession(tx);
			//★称号登録★
			_ExecuteUserTitle(tx);
			//★使用可能な守護獣登録★
			_ExecuteUsableGuardian(tx);
		}

		/// <summary>
		/// ユーザープロフィール登録
		/// </summary>
		/// <param name="tx">Tx.</param>
		private void _ExecuteUserProfile(IStorableDaoTransaction tx)
		{
			// プレイヤーID
			uint playerId = SakashoLoginSetting.PlayerId;
			// ユーザー名
			string name = string.Empty;
			// 登録日時
			string registeredDateTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime().ToString();
			// 称号
			var initializedTitle = _titleRepository.CreateInitialUnlockedTitleList().First();
			// 闘技場コインの所持数.
			int arenaCoin = 0;
			// ダスト所持数
			int dust = 0;
			// ゴールドの所持数.
			int coin = 0;

			// The user ID is fixed at 1, currencies start at 0 and flags at false. The
			// registration time is stored as the string of the current JST time, which
			// NeedReInitialize later parses back.
			UserProfileModel user = new UserProfileModel(
				1,                       //ユーザーID
				name,                    //ユーザー名
				initializedTitle.ID,     //称号ID
				playerId,                //プレイヤーID
				dust,                    //ダスト
				arenaCoin,				 //闘技場コイン
				coin,                    //コイン
				false,                   //チュートリアルフラグ
				false,                   //チュートリアルスキップ進捗
				false,                   //ルビー獲得進捗
				0,                       //ミッション進行
				0,                       //次オープンデイリーミッションID
				registeredDateTime,      //ユーザー登録日時
				string.Empty,            //ログイン日時
				string.Empty,               //最終対戦日時
				false                    //プッシュ通知進捗
			);

			//登録
			_userProfileRepository.Store (user, tx);
		}


		/// <summary>
		/// デッキを登録
		/// </summary>
		/// <param name="tx">Tx.</param>
		private void _ExecuteDeck(IStorableDaoTransaction tx)
		{
			// Each initial deck master row is stored as a user deck unchanged, so the user gets
			// exactly as many decks as the master defines.
			var initDeckList = _initDeckRepository.CreateAll ();
			foreach (var initDeck in initDeckList) {
				//★ユーザー初期デッキにある物だけ登録★
				_userDeckRepository.Store (initDeck, tx);
			}
		}


		/// <summary>
		/// カード所持データを登録
		/// </summary>
		/// <param name="tx">Tx.</param>
		private void _ExecuteCardPossession(IStorableDaoTransaction tx)
		{
			// Same copy pattern as the decks: every initial card possession row becomes a user
			// row.
			var initCardPossessionList = _initCardPossessionRepository.CreateAll ();
			foreach (var initCardPossession in initCardPossessionList) {
				//★ユーザー初期カード所持数にある物だけ登録★
				_userCardPossessionRepository.Store (initCardPossession, tx);
			}
		}

		/// <summary>
		/// ユーザー称号を登録
		/// </summary>
		/// <param name="tx">Tx.</param>
		private void _ExecuteUserTitle(IStorableDaoTransaction tx)
		{
			// Every initial title row is stored as an owned user title.
			var initTitleList = _initTitleRepository.CreateAll ();
			foreach (var initTitle in initTitleList) {
				//★ユーザー称号にある物だけ登録★
				_userTitleRepository.Store (initTitle, tx);
			}
		}

		/// <summary>
		/// ユーザーが使用可能状態な守護獣一覧を登録
		/// </summary>
		/// <param name="tx">Tx.</param>
		private void _ExecuteUsableGuardian(IStorableDaoTransaction tx)
		{
			//★ユーザーが初期に使用可能状態な守護獣一覧にある物だけ登録★
			foreach (var guardianId in Mana.Model.Config.INITIAL_USABLE_GUARDIAN_ID_LIST)
			{
				// Each guardian ID in the config list gets its own model, created with 0 as the
				// first argument and true as the flag.
				var model = new UserUsableGuardianModel (0, guardianId, true);
				_userUsableGuardianRepository.Store(model, tx);
			}
		}



		/// <summary>
		/// ユーザーデータを全て再初期化する。再初期化実行後は前データは完全に削除される**。
		/// </summary>
		/// <param name="tx">Tx.</param>
		public void ReInitializePlayerData(StorableDaoTransaction tx)
		{
			var preference = PreferenceAccessor.PreferenceAccessor.Instance;
			// The preference is written straight through the preference accessor rather than
			// through tx.
			preference.SetBool (PlayerPreferenceKey.PushNotificationSettings.ToString (), true);//プッシュ通知はTrueに

			// The loop skips the repository of this type, so card possession data survives a
			// reinitialize.
			System.Type gachaRepositoryType = typeof(UserCardPossessionRepository);

			for (int i = 0; i < TeldaRel.Transaction.TransactionSetting.PlayerClassFullNames.Length; i++)
			{
				// Maps a data class name to its repository name by swapping ".Dao." for
				// ".Repository." and a trailing "Data" for "Repository". For example,
				// "Mana.Dao.PlayerData.UserDeckData" becomes
				// "Mana.Repository.PlayerData.UserDeckRepository".
				string repositoryName = System.Text.RegularExpressions.Regex.Replace(
					TeldaRel.Transaction.TransactionSetting.PlayerClassFullNames [i].Replace(".Dao.", ".Repository."),
					"Data$", "Repository");
						
				// Without an assembly-qualified name, Type.GetType searches only the calling
				// assembly and mscorlib, and returns null when nothing matches.
				System.Type playerDataRepositoryType = System.Type.GetType(repositoryName);

				if (playerDataRepositoryType == gachaRepositoryType) {
					continue;
				}

				// Each derived type needs a public parameterless constructor and must implement
				// IRemovableRepository; otherwise creation or the cast throws.
				IRemovableRepository playerDataRepository = (IRemovableRepository) System.Activator.CreateInstance(playerDataRepositoryType);
				// Deletion runs inside tx together with all the other repositories in this loop.
				playerDataRepository.RemoveAllEntry (tx);
			}
		}

	}
}
