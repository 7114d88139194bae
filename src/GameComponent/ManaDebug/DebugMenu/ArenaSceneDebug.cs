/*
 * Builds a debug menu for the arena scene whose buttons and input fields rewrite the local
 * player's arena challenge data and then reopen the arena scene. Each writing action creates a
 * fresh StorableDaoTransaction and queues changes through the private helpers, which either run
 * arena services or store a rebuilt UserArenaChallengeModel. It then commits through _Commit and
 * reloads the scene inside the commit's Subscribe callback. All repositories are shared fields set
 * in _Initialize, so they are null until it runs. Some actions pass an ArenaSceneParam so the
 * reloaded scene receives chosen before and after win and lose counts; Show Rate and Lot Reward
 * write nothing and only show toasts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using MIDEFEN.Repository;
using Mana.GameComponent.Common;
using Mana.Framework.UI;
using Mana.Model;
using Mana.Model.Arena;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Reward;
using Mana.Model.SceneParameter;
using Mana.Repository;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service.Arena;

namespace Mana.GameComponent.ManaDebug.DebugMenu
{
	public class ArenaSceneDebug : CommonSceneDebug
	{
		private UserArenaChallengeRepository _userArenaChallengeRepository;
		private UserArenaChallengeHistoryRepository _userArenaChallengeHistoryRepository;
		private UserArenaTotalStatisticsRepository _userArenaTotalStatisticsRepository;
		private UserArenaPickGuardianRepository _userArenaPickGuardianRepository;
		private UserArenaPickCardRepository _userArenaPickCardRepository;
		private Mana.Repository.CardInfoRepository _cardInfoRepository;
		private CardRepository _cardRepository;
		private GuardianRepository _guardianRepository;
		private ArenaPickGuardianWeightRepository _arenaPickGuardianWeightRepository;
		private ArenaRewardRepository _arenaRewardRepository;

		/// <summary>
		/// Built on first access instead of in _Initialize; only _LotReward reads it.
		/// </summary>
		private Mana.Repository.CardInfoRepository _CardInfoRepository
		{
			get
			{
				if (_cardInfoRepository == null) { _cardInfoRepository = new Mana.Repository.CardInfoRepository(); }
				return _cardInfoRepository;
			}
		}

		protected override void _Initialize()
		{
			base._Initialize();
			_userArenaChallengeRepository = new UserArenaChallengeRepository();
			_userArenaChallengeHistoryRepository = new UserArenaChallengeHistoryRepository();
			_userArenaTotalStatisticsRepository = new UserArenaTotalStatisticsRepository();
			_userArenaPickGuardianRepository = new UserArenaPickGuardianRepository();
			_userArenaPickCardRepository = new UserArenaPickCardRepository();
			_cardRepository = new CardRepository(MasterContextMap.Default);
			_guardianRepository = new GuardianRepository(MasterContextMap.Default);
			_arenaPickGuardianWeightRepository = new ArenaPickGuardianWeightRepository();
			_arenaRewardRepository = new ArenaRewardRepository();
		}

		protected override void SetupDebugMenu()
		{
			base.SetupDebugMenu();

			AddLabel("Arena Menu");

			// Enter, Retire and Finish each wrap one helper in its own transaction; the reload
			// sits in the Subscribe callback, so it runs only after the commit emits a result.
			AddButton("Enter Arena", () =>
			{
				StorableDaoTransaction transaction = new StorableDaoTransaction();
				_EnterArena(transaction);

				_Commit(transaction).Subscribe(_ => _ReloadScene());
			});

			AddButton("Retire Arena", () =>
			{
				StorableDaoTransaction transaction = new StorableDaoTransaction();
				_RetireArena(transaction);

				_Commit(transaction).Subscribe(_ => _ReloadScene());
			});

			AddButton("Finish Arena", () =>
			{
				StorableDaoTransaction transaction = new StorableDaoTransaction();
				_FinishArena(transaction);

				_Commit(transaction).Subscribe(_ => _ReloadScene());
			});

			// Read-only: no transaction is made, the rate is shown as a toast, and the debug
			// window is closed.
			AddButton("Show Rate", () =>
			{
				_ShowArenaRate();
				SwitchDebugWindow(false);
			});

			AddLine();

			// Input is comma-separated guardian ids such as "4, 5, 6"; each piece is trimmed and
			// parsed as uint, and _SetPickTargetGuardian needs at least three of them, storing
			// only the first three.
			AddInputField("Set Pick\nGuardian List", input =>
			{
				if (string.IsNullOrEmpty(input)) { return; }

				List<uint> guardianIdList = input.Split(',').Select(str => uint.Parse(str.Trim())).ToList();

				bool isValid = true;
				// Every id is looked up in the guardian master; if any lookup throws, isValid
				// turns false and nothing is written for the whole input.
				guardianIdList.ForEach(guardianId =>
				{
					try { _guardianRepository.CreateById(guardianId); }
					catch (Exception) { isValid = false; }
				});
				if (isValid == false) { return; }

				StorableDaoTransaction transaction = new StorableDaoTransaction();
				_SetPickTargetGuardian(guardianIdList, transaction);
				_Commit(transaction).Subscribe(_ => _ReloadScene());
			}, string.Empty);

			// Unlike the list fields, this one takes a single id and treats a non-null CreateById
			// result as valid instead of catching exceptions.
			AddInputField("Pick\nGuardian", input =>
			{
				uint guardianId;
				if (uint.TryParse(input, out guardianId))
				{
					if (_guardianRepository.CreateById(guardianId) != null)
					{
						StorableDaoTransaction transaction = new StorableDaoTransaction();
						_PickGuardian(guardianId, transaction);
						_Commit(transaction).Subscribe(_ => _ReloadScene());
					}
				}
			}, string.Empty);

			// Card ids are checked the same way as guardian ids; the first three are stored as the
			// pick candidates, so at least three are needed.
			AddInputField("Set Pick\nTarget", input =>
			{
				if (string.IsNullOrEmpty(input)) { return; }

				List<uint> cardIdList = input.Split(',').Select(str => uint.Parse(str.Trim())).ToList();

				bool isValid = true;
				cardIdList.ForEach(cardId =>
				{
					try { _cardRepository.CreateById(cardId); }
					catch (Exception) { isValid = false; }
				});
				if (isValid == false) { return; }

				StorableDaoTransaction transaction = new StorableDaoTransaction();
				_SetPickTargetCard(cardIdList, transaction);
				_Commit(transaction).Subscribe(_ => _ReloadScene());
			}, string.Empty);

			// Fills the deck up to Config.VALID_DECK_CARD_NUM; the next field is identical but
			// stops one card short of that count.
			AddInputField("Pick\nCard List", input =>
			{
				if (string.IsNullOrEmpty(input)) { return; }

				List<uint> cardIdList = input.Split(',').Select(str => uint.Parse(str.Trim())).ToList();

				bool isValid = true;
				cardIdList.ForEach(cardId =>
				{
					try { _cardRepository.CreateById(cardId); }
					catch (Exception) { isValid = false; }
				});
				if (isValid == false) { return; }

				StorableDaoTransaction transaction = new StorableDaoTransaction();
				_PickCardList(cardIdList, Config.VALID_DECK_CARD_NUM, transaction);
				_Commit(transaction).Subscribe(_ => _ReloadScene());
			}, string.Empty);

			AddInputField("Pick\n29 Cards", input =>
			{
				if (string.IsNullOrEmpty(input)) { return; }

				List<uint> cardIdList = input.Split(',').Select(str => uint.Parse(str.Trim())).ToList();

				bool isValid = true;
				cardIdList.ForEach(cardId =>
				{
					try { _cardRepository.CreateById(cardId); }
					catch (Exception) { isValid = false; }
				});
				if (isValid == false) { return; }

				StorableDaoTransaction transaction = new StorableDaoTransaction();
				_PickCardList(cardIdList, Config.VALID_DECK_CARD_NUM - 1, transaction);
				_Commit(transaction).Subscribe(_ => _ReloadScene());
			}, string.Empty);

			// Any int is accepted, negatives included, and stored as given with every other
			// challenge field unchanged.
			AddInputField("Set\nWin Count", input =>
			{
				int winCount;
				if (int.TryParse(input, out winCount))
				{
					StorableDaoTransaction transaction = new StorableDaoTransaction();
					_SetWinCount(winCount, transaction);
					_Commit(transaction).Subscribe(_ => _ReloadScene());
				}
			}, string.Empty);

			AddInputField("Set\nLose Count", input =>
			{
				int loseCount;
				if (int.TryParse(input, out loseCount))
				{
					StorableDaoTransaction transaction = new StorableDaoTransaction();
					_SetLoseCount(loseCount, transaction);
					_Commit(transaction).Subscribe(_ => _ReloadScene());
				}
			}, string.Empty);

			AddLine();

			// After the commit, ArenaSceneParam gets (before win, after win, before lose, after
			// lose). For an input of 3 it is (3, 3, LOSE_COUNT_CAP - 1, LOSE_COUNT_CAP): wins stay
			// and losses reach the cap. For an input equal to WIN_COUNT_CAP it is (cap - 1, cap,
			// LOSE_COUNT_CAP - 1, LOSE_COUNT_CAP - 1): wins rise to the cap and losses stay. The
			// stored lose count is LOSE_COUNT_CAP in both cases.
			AddInputField("Ready for\nReward", input =>
			{
				int winCount;
				if (int.TryParse(input, out winCount))
				{
					StorableDaoTransaction transaction = new StorableDaoTransaction();
					_ReadyForReward(winCount, transaction);

					_Commit(transaction).Subscribe(_ =>
					{
						int reloadedWinCount = winCount;
						int reloadedLoseCountCap = Config.Arena.LOSE_COUNT_CAP - 1;
						int reloadedLoseCount = reloadedLoseCountCap + 1;
						if (winCount == Config.Arena.WIN_COUNT_CAP)
						{
							reloadedWinCount = winCount - 1;
							reloadedLoseCount = reloadedLoseCountCap;
						}

						ArenaSceneParam arenaSceneParam = new ArenaSceneParam(reloadedWinCount, winCount, reloadedLoseCountCap, reloadedLoseCount);
						_ReloadScene(arenaSceneParam);
					});
				}
			}, string.Empty);

			// Enters the arena, picks guardian 101 and fills the deck with copies of card 1110010
			// in one transaction, then reloads with a default-constructed ArenaSceneParam.
			AddButton("Ready for\nBattle", () =>
			{
				StorableDaoTransaction transaction = new StorableDaoTransaction();

				_EnterArena(transaction);
				_PickGuardian(101u, transaction);
				_PickCardList(new List<uint> { 1110010u }, Config.VALID_DECK_CARD_NUM, transaction);

				_Commit(transaction).Subscribe(_ =>
				{
					ArenaSceneParam arenaSceneParam = new ArenaSceneParam();

					_ReloadScene(arenaSceneParam);
				});
			});

			AddLine();

			// Stores nothing; it reloads the scene with the two typed win counts, passing the
			// current lose count as both before and after so that only the win values differ.
			AddInputDoubleField("GradeUp\nTest", (beforeWinCountStr, afterWinCountStr) =>
			{
				int beforeWinCount;
				int afterWinCount;
				if (int.TryParse(beforeWinCountStr, out beforeWinCount)
					&& int.TryParse(afterWinCountStr, out afterWinCount))
				{
					UserArenaChallengeModel userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();
					ArenaSceneParam arenaSceneParam = new ArenaSceneParam(beforeWinCount, afterWinCount, userArenaChallengeModel.LoseCount, userArenaChallengeModel.LoseCount);
					_ReloadScene(arenaSceneParam);
				}
			});

			AddLine();

			// Mirror of GradeUp Test: the current win count is passed as both before and after,
			// and only the typed lose counts differ.
			AddInputDoubleField("LosePoint\nTest", (beforeLoseCountStr, afterLoseCountStr) =>
			{
				int beforeLoseCount;
				int afterLoseCount;
				if (int.TryParse(beforeLoseCountStr, out beforeLoseCount)
					&& int.TryParse(afterLoseCountStr, out afterLoseCount))
				{
					UserArenaChallengeModel userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();
					ArenaSceneParam arenaSceneParam = new ArenaSceneParam(userArenaChallengeModel.WinCount, userArenaChallengeModel.WinCount, beforeLoseCount, afterLoseCount);
					_ReloadScene(arenaSceneParam);
				}
			});

			AddLine();

			// Clears both the total statistics and the challenge history in the same transaction.
			AddButton("Delete\nArena Stat", () =>
			{
				StorableDaoTransaction transaction = new StorableDaoTransaction();
				_DeleteUserArenaTotalStatistics(transaction);
				_Commit(transaction).Subscribe(_ => _ReloadScene());
			});

			AddButton("Delete\nOpp History", () =>
			{
				StorableDaoTransaction transaction = new StorableDaoTransaction();
				_DeleteOpponentHistory(transaction);
				_Commit(transaction).Subscribe(_ => _ReloadScene());
			});

			// Runs the reward draw against the current win count without storing anything, and
			// closes the debug window.
			AddButton("Lot\nReward", () =>
			{
				_LotReward();
				SwitchDebugWindow(false);
			});
		}

		/// <summary>
		/// Queues two services on the same transaction: entry stamped with the current JST time,
		/// then a guardian pick list drawn from player-available guardians using the master pick
		/// weights.
		/// </summary>
		private void _EnterArena(StorableDaoTransaction tx)
		{
			DateTime now = TimeManager.Instance.GetCurrentJSTTime();

			EnterArenaService enterArenaService = new EnterArenaService(_userArenaChallengeRepository, now);
			enterArenaService.Execute(tx);

			LotPickGuardianListService lotPickGuardianListService = new LotPickGuardianListService(
				_userArenaPickGuardianRepository,
				_guardianRepository.CreateAll().Where(model => model.IsPlayerAvailable).ToList(),
				_arenaPickGuardianWeightRepository.CreateAll()
			);
			lotPickGuardianListService.Execute(tx);
		}

		private void _RetireArena(StorableDaoTransaction tx)
		{
			RetireArenaService retireArenaService = new RetireArenaService(_userArenaChallengeRepository);
			retireArenaService.Execute(tx);
		}

		private void _FinishArena(StorableDaoTransaction tx)
		{
			FinishArenaService finishArenaService = new FinishArenaService(_userArenaChallengeRepository, _userArenaChallengeHistoryRepository, _userArenaTotalStatisticsRepository);
			finishArenaService.Execute(tx);
		}

		/// <summary>
		/// A rate is computed only when a challenge record exists and IsEntered is true; otherwise
		/// a fixed not-entered message is shown. The calculator takes the current win count, the
		/// current lose count and LOSE_COUNT_CAP.
		/// </summary>
		private void _ShowArenaRate()
		{
			UserArenaChallengeModel userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();

			List<string> messageList = new List<string>();
			if (userArenaChallengeModel == null || userArenaChallengeModel.IsEntered == false)
			{
				messageList.Add("アリーナに未参加です");
			}
			else
			{
				int winCount = userArenaChallengeModel.WinCount;
				int loseCount = userArenaChallengeModel.LoseCount;
				int loseCountCap = Config.Arena.LOSE_COUNT_CAP;
				int rate = new ArenaRateCalculator(winCount, loseCount, loseCountCap).GetRate();

				messageList.Add(string.Format("現在のアリーナレートは{0}です", rate));
			}
			StartCoroutine(_ShowToast(messageList));
		}

		/// <summary>
		/// Always writes record ID 1 from indexes 0 to 2; a list with fewer than three ids throws
		/// ArgumentOutOfRangeException, and extra ids are ignored.
		/// </summary>
		private void _SetPickTargetGuardian(List<uint> guardianIdList, StorableDaoTransaction tx)
		{
			_userArenaPickGuardianRepository.Store(new UserArenaPickGuardianModel(1u, guardianIdList[0], guardianIdList[1], guardianIdList[2]), tx);
		}

		private void _PickGuardian(uint guardianId, StorableDaoTransaction tx)
		{
			PickGuardianService pickGuardianService = new PickGuardianService(_userArenaChallengeRepository, _userArenaTotalStatisticsRepository, guardianId);
			pickGuardianService.Execute(tx);
		}

		/// <summary>
		/// Same shape as _SetPickTargetGuardian: record ID 1 built from the first three card ids.
		/// </summary>
		private void _SetPickTargetCard(List<uint> cardIdList, StorableDaoTransaction tx)
		{
			_userArenaPickCardRepository.Store(new UserArenaPickCardModel(1u, cardIdList[0], cardIdList[1], cardIdList[2]), tx);
		}

		/// <summary>
		/// Empty lists and lists longer than expectedDeckCardNum are ignored. Otherwise the stored
		/// challenge is rewritten with an empty CardIds, the list is padded with copies of its
		/// first id, and each id goes through PickCardService in order. Example: with
		/// expectedDeckCardNum 5 and input [7, 8], the picks are 7, 8, 7, 7, 7. The caller's list
		/// is extended in place.
		/// </summary>
		private void _PickCardList(List<uint> cardIdList, int expectedDeckCardNum, StorableDaoTransaction tx)
		{
			if (cardIdList.Count == 0) { return; }
			if (cardIdList.Count > expectedDeckCardNum) { return; }

			UserArenaChallengeModel beforeModel = _userArenaChallengeRepository.CreateSingleOrDefault();
			_userArenaChallengeRepository.Store(new UserArenaChallengeModel(
				beforeModel.ID,
				beforeModel.IsEntered,
				beforeModel.IsRetired,
				beforeModel.IsReceivedBanCardCompensation,
				beforeModel.WinCount,
				beforeModel.LoseCount,
				beforeModel.GuardianId,
				new uint[0],
				beforeModel.OpponentUserIds,
				beforeModel.EntryDateTime
			), tx);

			if (cardIdList.Count < expectedDeckCardNum)
			{
				cardIdList.AddRange(Enumerable.Repeat(cardIdList[0], expectedDeckCardNum - cardIdList.Count));
			}
			cardIdList.ForEach(cardId =>
			{
				PickCardService pickCardService = new PickCardService(_userArenaChallengeRepository, cardId);
				pickCardService.Execute(tx);
			});
		}

		/// <summary>
		/// Copies every field of the current challenge into a new model and replaces only WinCount;
		/// _SetLoseCount and _DeleteOpponentHistory follow the same pattern for LoseCount and
		/// OpponentUserIds.
		/// </summary>
		private void _SetWinCount(int winCount, StorableDaoTransaction tx)
		{
			UserArenaChallengeModel beforeModel = _userArenaChallengeRepository.CreateSingleOrDefault();
			_userArenaChallengeRepository.Store(new UserArenaChallengeModel(
				beforeModel.ID,
				beforeModel.IsEntered,
				beforeModel.IsRetired,
				beforeModel.IsReceivedBanCardCompensation,
				winCount,
				beforeModel.LoseCount,
				beforeModel.GuardianId,
				beforeModel.CardIds,
				beforeModel.OpponentUserIds,
				beforeModel.EntryDateTime
			), tx);
		}

		private void _SetLoseCount(int loseCount, StorableDaoTransaction tx)
		{
			UserArenaChallengeModel beforeModel = _userArenaChallengeRepository.CreateSingleOrDefault();
			_userArenaChallengeRepository.Store(new UserArenaChallengeModel(
				beforeModel.ID,
				beforeModel.IsEntered,
				beforeModel.IsRetired,
				beforeModel.IsReceivedBanCardCompensation,
				beforeModel.WinCount,
				loseCount,
				beforeModel.GuardianId,
				beforeModel.CardIds,
				beforeModel.OpponentUserIds,
				beforeModel.EntryDateTime
			), tx);
		}

		/// <summary>
		/// Removes every entry from both the total statistics store and the challenge history
		/// store.
		/// </summary>
		private void _DeleteUserArenaTotalStatistics(StorableDaoTransaction tx)
		{
			_userArenaTotalStatisticsRepository.RemoveAllEntry(tx);
			_userArenaChallengeHistoryRepository.RemoveAllEntry(tx);
		}

		/// <summary>
		/// Only OpponentUserIds is emptied; the counts, guardian and deck are kept.
		/// </summary>
		private void _DeleteOpponentHistory(StorableDaoTransaction tx)
		{
			UserArenaChallengeModel beforeModel = _userArenaChallengeRepository.CreateSingleOrDefault();
			_userArenaChallengeRepository.Store(new UserArenaChallengeModel(
				beforeModel.ID,
				beforeModel.IsEntered,
				beforeModel.IsRetired,
				beforeModel.IsReceivedBanCardCompensation,
				beforeModel.WinCount,
				beforeModel.LoseCount,
				beforeModel.GuardianId,
				beforeModel.CardIds,
				new uint[0],
				beforeModel.EntryDateTime
			), tx);
		}

		/// <summary>
		/// Rewards whose WinCount equals the current challenge's win count are drawn from with
		/// Lot(true). The chosen reward's RewardArgList is then expanded into concrete rewards
		/// using the arena card info. Commas in each reward's text become line breaks, and each
		/// reward is shown as its own toast.
		/// </summary>
		private void _LotReward()
		{
			UserArenaChallengeModel userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();
			List<ArenaRewardModel> arenaRewardModelList = _arenaRewardRepository.CreateAll().Where(model => model.WinCount == userArenaChallengeModel.WinCount).ToList();
			ArenaRewardLottery arenaRewardLottery = new ArenaRewardLottery(arenaRewardModelList);
			ArenaRewardModel arenaRewardModel = arenaRewardLottery.Lot(true);

			RewardListLottery rewardListLottery = new RewardListLottery(arenaRewardModel.RewardArgList, _CardInfoRepository.CreateForArenaReward());
			List<RewardModel> rewardModelList = rewardListLottery.Lot();
			List<string> messageList = rewardModelList.Select(model => model.ToString().Replace(",", "\n")).ToList();
			StartCoroutine(_ShowToast(messageList));
		}

		/// <summary>
		/// Queues the same setup as Ready for Battle and only then writes the counts: the typed win
		/// count and a lose count of LOSE_COUNT_CAP.
		/// </summary>
		private void _ReadyForReward(int winCount, StorableDaoTransaction tx)
		{
			_EnterArena(tx);
			_PickGuardian(101u, tx);
			_PickCardList(new List<uint> { 1110010u }, Config.VALID_DECK_CARD_NUM, tx);

			_SetWinCount(winCount, tx);
			_SetLoseCount(Config.Arena.LOSE_COUNT_CAP, tx);
		}

		/// <summary>
		/// A null argument is passed on to SwitchScene unchanged.
		/// </summary>
		private void _ReloadScene(ArenaSceneParam arenaSceneParam = null)
		{
			SceneSwitcher.SwitchScene(Scenes.Arena, arenaSceneParam);
		}

		/// <summary>
		/// Commits, rethrows Sakasho exceptions, and shows a retry dialog for game exceptions;
		/// callers do their reload inside Subscribe on this result.
		/// </summary>
		private IObservable<TeldaRel.Transaction.SakashoSavePlayerData.Result> _Commit(StorableDaoTransaction tx)
		{
			return tx
				.Commit()
				.RethrowIfSakashoException()
				.ShowDialogIfGameException(Mana.Framework.Exception.ExceptionDialogType.Retry);
		}

		/// <summary>
		/// Shows one toast per frame, yielding after each message so they appear on consecutive
		/// frames.
		/// </summary>
		private IEnumerator _ShowToast(List<string> messageList)
		{
			for (int i = 0; i < messageList.Count; ++i)
			{
				Toast.Show(messageList[i], new Vector2(0, 10), null);
				yield return null;
			}
		}
	}
}
