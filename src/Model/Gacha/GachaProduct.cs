/*
 * Represents one gacha product and the steps for drawing from it and storing the result. Draw asks
 * the server for items, using a paid purchase process for Gem draws and a lot-items process for
 * Coin, Ticket and Free draws, and wraps the reply in a GachaResult. Save then grants the cards
 * and records the cost or execution time in a single transaction. It uses a DAO transaction when
 * the result carries no inventory ids and an inventory transaction when it does, and writes item
 * logs only after the commit. The numeric label decides both the discount type and the gacha hall
 * id.
 */
using static Mana.Model.Config;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.Model.AnalysisLog;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Reward;
using Mana.Repository;
using Mana.Repository.PlayerData;
using Mana.Service;
using Mana.Service.Deck;
using Mana.Service.Gacha;
using Mana.Service.Review;
using Mana.Service.Sakasho.Payment;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using System;
using MIDEFEN.Repository;

namespace Mana.Model.Gacha
{
	public class GachaProduct : IGachaProduct, IGacha {
		private GuardProperty.GuardUint _productId = new GuardProperty.GuardUint();
		private GuardProperty.GuardUint _gachaHallId = new GuardProperty.GuardUint();

		public GachaProduct(uint id, string name, int label, int currencyId, uint price, bool isFree, GachaType gachaType, TeldaRel.UnixTime openedAt, TeldaRel.UnixTime closedAt, List<int> eyeCatcherIds, int buyLimit, int boughtQuantity) {
			ProductId = id;
			Name = name;
			_label = label;
			CurrencyId = currencyId;
			Price = price;
			IsFree = isFree;
			Type = gachaType;
			OpenedAt = openedAt;
			ClosedAt = closedAt;
			EyeCatcherIds = new List<int>(eyeCatcherIds);
			BuyLimit = buyLimit;
			BoughtQuantity = boughtQuantity;

			// A 7-digit label ends in a two-digit discount suffix. For example, label 1234502 has
			// suffix "02", so the type is OnceADay. Labels of any other length, or with an
			// unmatched suffix, leave GachaDiscountType at its default, Undef.
			string tmpstr = _label.ToString();
			bool isDiscountGacha = tmpstr.Length == 7;
			// FirstTimeOnly also needs BuyLimit to be exactly 1. A "01" label with any other limit
			// gets no discount type.
			if (BuyLimit == 1 && isDiscountGacha && tmpstr.Substring(5, 2) == _FIRST_TIME_ONLY_DISCOUNT_GACHA_LABEL_SUFFIX) {
				GachaDiscountType = GachaProduct.DiscountType.FirstTimeOnly;
			} else if (isDiscountGacha && tmpstr.Substring(5, 2) == _ONCE_A_DAY_DISCOUNT_GACHA_LABEL_SUFFIX) {
				GachaDiscountType = GachaProduct.DiscountType.OnceADay;
			} else if (isDiscountGacha && tmpstr.Substring(5, 2) == _ONCE_A_DAY_WITHIN_ONE_MONTH_DISCOUNT_GACHA_LABEL_SUFFIX) {
				GachaDiscountType = GachaProduct.DiscountType.OnceADayWithinOneMonth;
			}
		}

		public const int CoinGachaUnitPrice = 100;
		public const int TicketGachaUnitPrice = 1;
		public const int OnceADayWithinOneMonthDiscountGachaEnableDays = 30;
		public const int FreeGachaCardNum = 1;
		private const string _FIRST_TIME_ONLY_DISCOUNT_GACHA_LABEL_SUFFIX = "01";
		private const string _ONCE_A_DAY_DISCOUNT_GACHA_LABEL_SUFFIX = "02";
		private const string _ONCE_A_DAY_WITHIN_ONE_MONTH_DISCOUNT_GACHA_LABEL_SUFFIX = "03";
		private int _label;


		public enum DiscountType {
			Undef,
			FirstTimeOnly,
			OnceADay,
			OnceADayWithinOneMonth
		}

		/// <summary>
		/// Returns a cold observable that shows a connecting overlay while the server call runs. On
		/// a game exception it offers a retry-or-cancel dialog before mapping the reply to a
		/// GachaResult.
		/// </summary>
		public IObservable<GachaResult> Draw(GachaResourceType resourceType, int times = 1,UserVirtualCurrencyRepository userVirtualCurrencyRepository = null) {
			if (resourceType == GachaResourceType.Undefined) {
				MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "GachaResourceTypeが設定されていない状態でガチャが引かれました");
			}

			if(resourceType == GachaResourceType.Gem) {
				var purchasePublicationTarget = Observable.ReturnUnit()
					.UsingConnectingOverlayWith(_ => new Mana.Service.Sakasho.Payment.SakashoPurchaseProcess().StartProcess((int)ProductId, times, CurrencyId))
					.ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
					.CatchIgnoreExceptionDialogCanceled();

				return purchasePublicationTarget.Select(purchaseResult => {
					// 引いたら制限数が減る
					if (BuyLimit > 0) {
						BoughtQuantity += times;
					}

					// When a repository is given, each returned currency total is stored as the
					// new balance for that currency id.
					if (userVirtualCurrencyRepository != null)
					{
						purchaseResult.BalancesContainer.EntryList.ForEach(balance => userVirtualCurrencyRepository.Store((uint)balance.CurrencyId, balance.Total));  
					}

					var result = new GachaResult(GachaHallId,
							purchaseResult
							.InventoriesContainer
							.EntryList.Select(inventory => {
								return new GachaResult.Inventory(inventory.ItemValue, inventory.ItemCount);
							}),
							purchaseResult.BalancesContainer.EntryList.Select(balance => {
								return new GachaResult.Balance(balance.CurrencyId, balance.CurrencyName, balance.Total, balance.Free, balance.Paid);
							}),
							resourceType,
							(int)Price * times,	// 課金する場合は常に全額課金
							GachaDiscountType);

					// Registering the ids makes IsLocal false, so Save takes the
					// inventory-transaction branch for Gem draws.
					result.RegisterInventoryIds(purchaseResult.InventoriesContainer.EntryList.Select(inventory => inventory.ID));

						return result;
					});
				}
			else {
				// Per-draw cost by resource. Example: a Coin draw with times 10 gives a TotalCost
				// of 100 * 10 = 1000.
				int price = 0;
				if (resourceType == GachaResourceType.Coin) {
					price = CoinGachaUnitPrice;
				} else if (resourceType == GachaResourceType.Ticket) {
					price = TicketGachaUnitPrice;
				} else if (resourceType == GachaResourceType.Free) {
					price = 0;
				} else {
					MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "不正なGachaResourceTypeです");
				}

				var getNormalLotItemsNotPublishTarget = Observable.ReturnUnit()
					.UsingConnectingOverlayWith(_ => new SakashoGetNormalLotItemsProcess().StartProcess((int)ProductId, times))
					.ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
					.CatchIgnoreExceptionDialogCanceled();

				return getNormalLotItemsNotPublishTarget.Select(normalLotItemList => {

					var result = new GachaResult(GachaHallId,
							normalLotItemList.Select(normalLotItem => {
								return new GachaResult.Inventory(normalLotItem.ItemValue, normalLotItem.ItemCount);
							}),
							normalLotItemList.Select(normalLotItem => {
								// One placeholder Balance is made per lot item. Its Remaining is
								// 0, and its Free field holds the unit price.
								return new GachaResult.Balance(CurrencyId, string.Empty, 0, price, 0);
							}),
							resourceType,
							price * times,
							DiscountType.Undef);

					return result;
				});
			}
		}

		public GachaType Type { get ; private set; }
		public uint ProductId { get {
				return (uint)_productId;
			}
			private set {
				_productId.Value = value;
			}
		}
		public string Name { get ; private set; }
		public int CurrencyId { get ; private set; }
		public uint Price { get ; private set; }
		public List<int> EyeCatcherIds { get ; private set; }
		public bool IsFree { get ; private set; }
		public TeldaRel.UnixTime OpenedAt { get ; private set; }
		public TeldaRel.UnixTime ClosedAt { get; private set; }
		public int BuyLimit { get; private set; }
		public int BoughtQuantity { get; private set; }
		public int Label { get {
				return _label;
			}
		}
		/// <summary>
		/// Worked out on first read and cached. For a 7-digit label, the last two digits are
		/// dropped: 1234502 gives 12345. Any other label is used as it is. A result of 0 is not
		/// cached, so it is recomputed on every read.
		/// </summary>
		public uint GachaHallId { 
			get {
				if (!(_gachaHallId > 0)) {
					string tmpstr = _label.ToString();
					bool isDiscountGacha = tmpstr.Length == 7;

					if (isDiscountGacha) {
						_gachaHallId.Value = uint.Parse(tmpstr.Remove(tmpstr.Length- 2, 2));
					} else {
						_gachaHallId.Value = (uint)_label;
					}
				}
	
				return (uint)_gachaHallId;
			}
		}
		public GachaProduct.DiscountType GachaDiscountType { get; private set; }


		/// <summary>
		/// A BoughtQuantity of -1 returns the whole BuyLimit. Example: limit 3 with 1 bought gives
		/// 2.
		/// </summary>
		public int GetRemainBuyLimit() {
			return BoughtQuantity == -1 ? BuyLimit : BuyLimit - BoughtQuantity;
		}

		public enum GachaResourceType {
			Undefined,
			Gem,
			Coin,
			Ticket,
			Free
		}



		/// <summary>
		/// True only when the two counts are exactly equal.
		/// </summary>
		public bool IsReachedBuyLimit() {
			return BuyLimit == BoughtQuantity;
		}


		// 引いたガチャの結果を保存し、引いたガチャの対象登録
		public static IObservable<GachaResult> Save(GachaResult gachaResult, UserProfileRepository userProfileRepository, UserProfileModel userProfileModel, UserExecutedGachaRepository userExecutedGachaRepository) {
			var userCardPossessionRepository = new UserCardPossessionRepository();
			var cardPossessionService = new CardPossessionService(userCardPossessionRepository);
			var reviewService = new ReviewService();
			var userPossession = cardPossessionService.CreateUserCardPossession();
			var cardIdToBeforeNumMap = new Dictionary<uint, int>();
			var gachaCardIdList = gachaResult.Inventories.Select(inventory => (uint)inventory.ItemId).ToArray();
			// Records the pre-grant count for each drawn card id, with 0 for cards never owned.
			// Repeated ids simply write the same value again.
			for (var i = 0; i < gachaCardIdList.Count(); i++) {
				var gachaCardId = gachaCardIdList[i];
				var userCardPossessionModel = userCardPossessionRepository.CreateByCardId(gachaCardId);
				if (userCardPossessionModel == null) {
					cardIdToBeforeNumMap[gachaCardId] = 0;	
				} else {
					cardIdToBeforeNumMap[gachaCardId] = userCardPossessionModel.Num;
				}	
			}
			// Local results come from the Coin, Ticket or Free path of Draw. Results with
			// registered inventory ids come from the Gem path.
			if (gachaResult.IsLocal) {
				var tx = new StorableDaoTransaction();

				_GiveGachaCard(gachaResult, userProfileModel, userPossession, cardPossessionService, reviewService, tx);

				// コインならユーザープロフィール更新
				// ガチャチケットならチケットを消費
				// 無料専用ならガチャ券再作成日時を更新
				int totalCost = gachaResult.TotalCost;
				switch (gachaResult.GachaResourceType) {
				case GachaResourceType.Coin:
					// Coins are clamped at zero. With 50 coins and a cost of 100, the balance
					// becomes 0.
					userProfileModel.SetCoinNum(UnityEngine.Mathf.Max(userProfileModel.CoinNum - totalCost, 0));
					userProfileRepository.Store(userProfileModel, tx);
					break;
				case GachaResourceType.Ticket:
					var userProfileService = new UserProfileService();
					userProfileService.ConsumeGachaTicket(gachaResult.GachaHallId, totalCost, tx);
					break;
				case GachaResourceType.Free:
					userProfileModel.SetLastFreeGachaExecutedDateTime(GameSingleton<TimeManager>.Instance.GetCurrentUTCTime());
					userProfileRepository.Store(userProfileModel, tx);
					break;
				default:
					MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "不正なGachaResourceTypeです");
					break;
				}

				// The commit runs under the overlay. Sakasho exceptions are rethrown, and other
				// game exceptions offer a retry dialog before logging and emitting the same
				// gachaResult.
				return Observable.ReturnUnit()
					.UsingConnectingOverlayWith(_ => tx.Commit())
					.RethrowIfSakashoException()
					.ShowDialogIfGameException(ExceptionDialogType.Retry)
					.Do(_ => _EnqueueGetItemLog(gachaResult, cardIdToBeforeNumMap))
					.Select(_ => gachaResult);
			} else {
				var txInventory = new StorableInventoryTransaction();
				// The inventory ids from the purchase are registered so the commit settles those
				// server inventories along with the granted cards.
				txInventory.Register(gachaResult.InventoryIds);

				_GiveGachaCard(gachaResult, userProfileModel, userPossession, cardPossessionService, reviewService, txInventory);

				// 1日1回割引ガチャなら実行日を記録
				if (gachaResult.GachaDiscountType == GachaProduct.DiscountType.OnceADay || 
					gachaResult.GachaDiscountType == GachaProduct.DiscountType.OnceADayWithinOneMonth) {
					userExecutedGachaRepository.SetExecutedDateTimeByGachaHallId(gachaResult.GachaHallId, GameSingleton<TimeManager>.Instance.GetCurrentUTCTime(), txInventory);
				}

				return Observable.ReturnUnit()
					.UsingConnectingOverlayWith(_ => txInventory.Commit())
					.RethrowIfSakashoException()
					.ShowDialogIfGameException(ExceptionDialogType.Retry)
					.Do(_ => _EnqueueGetItemLog(gachaResult, cardIdToBeforeNumMap))
					.Select(_ => gachaResult);
			}
		}

		/// <summary>
		/// Marks each inventory as new before granting its card, so the check sees possession as it
		/// was before this item was given. The review trigger check shares the same transaction.
		/// </summary>
		private static void _GiveGachaCard(GachaResult gachaResult, UserProfileModel userProfile, UserCardPossession userCardPossession, CardPossessionService cardPossessionService, ReviewService reviewService, IStorableDaoTransaction tx) {
			foreach (var inventory in gachaResult.Inventories) {
				// 調べたカードが新しく獲得したカードかどうか確認する
				inventory.IsNew = userCardPossession.IsNew((uint)inventory.ItemId);

				// カードを交換所持
				cardPossessionService.GiveCard((uint)inventory.ItemId, inventory.ItemCount, tx);
			}

			//レビュー関連
			reviewService.CheckAndSaveGachaReviewTrigger(gachaResult, userProfile, tx);
		}

		/// <summary>
		/// Keeps a running total in cardIdToBeforeNumMap, so repeated ids add up. Example: with 2
		/// owned and two inventories of the same card at count 1, the logged balances are 3 and
		/// then 4. Every drawn id must already be in the map.
		/// </summary>
		private static void _EnqueueGetItemLog(GachaResult gachaResult, Dictionary<uint,int> cardIdToBeforeNumMap) {
			for (var i = 0; i <  gachaResult.Inventories.Count; i++) {
				var inventory = gachaResult.Inventories[i];
				var cardId = (uint)inventory.ItemId;
				var afterGetBalance = cardIdToBeforeNumMap[cardId] + inventory.ItemCount;
				cardIdToBeforeNumMap[cardId] = afterGetBalance;
				// The reward is always built with count 1, whatever the ItemCount; only the logged
				// balance reflects ItemCount.
				var reward = RewardModel.CreateCardReward(cardId, RewardRouteType.Gacha, 1);
				var log = AnalysisLog_GET_ITEM.Create(
					reward,
					0,
					afterGetBalance
				);
				AnalysisLogManager.Enqueue(log);
			}
		}
	}
}
