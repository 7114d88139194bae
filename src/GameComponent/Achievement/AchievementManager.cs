/*
 * Holds the achievement prize list fetched from the Sakasho server, plus a received flag per prize
 * key, and grants gem prizes locally. InitializeAllAchievementListAsObservable must be subscribed
 * and succeed first. Until then the flag map is empty, so every GetAchievementPrize call returns
 * null. GiveGemReward checks each prize against the map, adds its gems to the stored currency
 * balance and marks it received. Only after the loop does it hand all the keys to the transaction.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Domain.TransactionObject.Response;
using MIDEFEN.Domain.TransactionObject.SakashoGetAchievement;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.Model;
using Mana.Repository.PlayerData;
using Mana.Service;
using UniRx;
using SakashoGetAchievementProcess = Mana.Service.SakashoGetAchievementProcess;

namespace Mana.GameComponent.Achievement
{
	/// <summary>
	/// Achievement 管理クラス
	/// </summary>
	public class AchievementManager : GameSingleton<AchievementManager>
	{
		/// <summary>
		/// Set only after a successful fetch; later initialize calls then emit null without
		/// contacting the server.
		/// </summary>
		public bool IsInitialized { get; private set; }

		/// <summary>
		/// 報酬キーごとの受取済みフラグ
		/// </summary>
		private Dictionary<string, bool> _keyToIsReceivedMap = new Dictionary<string, bool>();

		private List<AchievementPrize> _achievementPrizeList = new List<AchievementPrize>();

		public IObservable<AchievementPrizeEntryContainer> InitializeAllAchievementListAsObservable()
		{
			if (IsInitialized)
			{
				return Observable.Return<AchievementPrizeEntryContainer>(null);
			}

			if (!TransactionSetting.UseSakasho)
			{
				return Observable.Return<AchievementPrizeEntryContainer>(null);
			}

			// Nothing runs until subscribed. On success the fetched list replaces the cached one;
			// Sakasho errors are rethrown and game errors show a retry dialog.
			return Observable.ReturnUnit()
				.UsingConnectingOverlayWith(_ => new SakashoGetAchievementProcess().StartProcess())
				.RethrowIfSakashoException()
				.ShowDialogIfGameException(ExceptionDialogType.Retry)
				.Do(container =>
				{
					_SetAchivementPrizeList(container.EntryList);
				})
			;
		}

		private void _SetAchivementPrizeList(List<AchievementPrize> achievementPrizeList)
		{
			// Cleared first so that keys missing from the new list stop resolving.
			_keyToIsReceivedMap.Clear();

			_achievementPrizeList = achievementPrizeList;

			for (var i = 0; i < _achievementPrizeList.Count; ++i)
			{
				var prize = _achievementPrizeList[i];
				_keyToIsReceivedMap[prize.Key] = prize.IsReceived;
			}

			IsInitialized = true;
		}

		/// <summary>
		/// 実績報酬のGemを付与し、受け取ったキーをトランザクションに登録する
		/// </summary>
		/// <param name="rewardIds"></param>
		/// <param name="tx"></param>
		public void GiveGemReward(uint[] rewardIds, IStorableClaimAchievementTransaction tx)
		{
			if (!TransactionSetting.UseSakasho)
			{
				return;
			}

			MANA_ASSERT.IsTrue(
				tx.AchievementKeys == null || tx.AchievementKeys.Length == 0,
				Config.ErrorCode.INVALID_PARAMETERS,
				"アチーブメントキーが既に登録済です"
			);

			var keyList = new List<string>();
			// Each id is checked and paid in turn. A duplicate id fails the assertion on its
			// second pass, because the first pass marked it received.
			for (var i = 0; i < rewardIds.Length; i++)
			{
				//1. achievement_prize_model から報酬を取得する
				var rewardId = rewardIds[i];
				var prize = GetAchievementPrize(rewardId);
				MANA_ASSERT.IsTrue(prize != null && !_IsReceived(prize.Key), Config.ErrorCode.INVALID_PARAMETERS, string.Empty);

				//1.5 上で取得した報酬のキーを保存する
				keyList.Add(prize.Key.ToString());
				//報酬は一つだけ、Gemであると決まっている
				var gemCount = prize.ItemList.First().Count;

				// The balance is read and stored once per prize, so prizes worth 5 and 10 gems
				// raise it by 15 in total.
				var userGemRepository = new UserVirtualCurrencyRepository();
				var model = userGemRepository.Get(100u);
				userGemRepository.Store(new global::Mana.Model.PlayerData.UserVirtualCurrencyModel(
					CurrencyID: 100u,
					Balance: model.Balance + gemCount
				));

				//2. 受け取り履歴にTrueで書き込む
				_SetReceived(prize.Key);
			}

			// Keys are registered once, after the loop, which is why the transaction must start
			// with no keys.
			tx.Register(keyList);
		}

		public AchievementPrize GetAchievementPrize(uint key)
		{
			return GetAchievementPrize(key.ToString());
		}

		public AchievementPrize GetAchievementPrize(string key)
		{
			// The map check returns null for unknown keys before the linear Find over the list.
			if (!_keyToIsReceivedMap.ContainsKey(key))
			{
				return null;
			}

			return _achievementPrizeList.Find(prize => prize.Key == key);
		}

		private bool _IsReceived(string key)
		{
			return _keyToIsReceivedMap[key];
		}

		private void _SetReceived(string key)
		{
			// Unknown keys are ignored. Only the flag map changes, not the IsReceived value of the
			// cached prize objects.
			if (!_keyToIsReceivedMap.ContainsKey(key))
			{
				return;
			}
			if (!_keyToIsReceivedMap[key])
			{
				_keyToIsReceivedMap[key] = true;
			}
		}
	}

}
