/*
 * Builds the colosseum debug menu. It covers rank match editing (rate, current rank, max rank),
 * resets of rank and event match records, event match points and losses, NPC battles of rank or
 * event type, and a debug clock override. Each edit loads the user's current record through a
 * service at the current JST time, mutates it, and stores it into a StorableDaoTransaction. It
 * then commits and reloads the Colosseum scene once the commit emits. The rank list is loaded into
 * _all before _SetupRankMatchMenu runs, because that method builds one button per rank from it.
 */
using Mana.GameComponent.Colosseum;
using Mana.GameComponent.Colosseum.Controller;
using Mana.GameComponent.Common;
using Mana.MasterContext;
using Mana.Model.Battle;
using Mana.Model.EventMatch;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.SceneParameter;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service.Colosseum;
using MIDEFEN.Repository;
using System;
using System.Collections.Generic;
using Mana.Library;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.Framework.Exception;
using UniRx;

namespace Mana.GameComponent.ManaDebug.DebugMenu
{
	public class ColosseumDebug : CommonSceneDebug
	{
		/// <summary>
		/// Master-data ranks, filled in SetupDebugData; one rank button is made per entry.
		/// </summary>
		private List<RankModel> _all;

		protected  override void SetupDebugData()
		{
			base.SetupDebugData();
			
			// Ranks are read from the default master context.
			RankRepository rankRepo = new RankRepository((IDefaultMasterContext)MasterContextMap.Default);
			this._all = rankRepo.CreateAll();

			this._SetupRankMatchMenu();
			this._SetupEventMatchMenu();

			// The time label reads the override once, at menu build time.
			this._SetupCurrentTime();
		}

        /// <summary>
        /// Only calls the base, so no colosseum-specific menu is added here.
        /// </summary>
        protected override void SetupDebugMenu()
        {
            base.SetupDebugMenu();
        }


        private void _SetupRankMatchMenu()
		{
			this.AddLabel("Colesseum : RankMatch");
			this._MakeRateButton();

			this.AddLabel("Colosseum : RankMatch - Set Current Rank(Not Set Max Rank)");
			// Buttons follow the order CreateAll returned.
			this._all.ForEach(obj =>
			{
				this._MakeRankButton(obj);
			});

			this.AddLabel(string.Empty);
			this._MakeMaxRankToCurrentRankButton();

			this.AddLine();

			this.AddInputField("RankMatch\nNpcId",
				(input) => 
				{
					this._GoToBattleWithNPC(input, BattleType.RankBattle);
				}, 
				string.Empty
				);

			// ランキングマッチ情報初期化
			this.AddButton(
				"Reset\nRank Match",
				() =>
				{
					// The scene switch follows the commit call directly rather than a Subscribe
					// callback, unlike the rank and point buttons.
					this._RemoveAllUserRankMatch();

					this.SwitchDebugWindow(false);
					SceneSwitcher.SwitchScene (Scenes.Colosseum);
				});

			// イベントマッチ情報初期化
			this.AddButton(
				"Reset\nEvent Match",
				() =>
				{
					this._RemoveAllUserEventMatch();

					this.SwitchDebugWindow(false);
					SceneSwitcher.SwitchScene (Scenes.Colosseum);
				});
		}


		/// <summary>
		/// Every user rank match entry is queued for removal in one transaction and then committed.
		/// The commit's error handling is chained but not subscribed here.
		/// </summary>
		private void _RemoveAllUserRankMatch()
		{
			var userRankMatchRepo = new UserRankMatchRepository();
			var tran = new StorableDaoTransaction();
			userRankMatchRepo.RemoveAllEntry(tran);
			tran.Commit().RethrowIfSakashoException().ShowDialogIfGameException();
		}

		/// <summary>
		/// Same pattern as _RemoveAllUserRankMatch, applied to user event match entries.
		/// </summary>
		private void _RemoveAllUserEventMatch()
		{
			var userEventMatchRepo = new UserEventMatchRepository();
			var tran = new StorableDaoTransaction();
			userEventMatchRepo.RemoveAllEntry(tran);
			tran.Commit().RethrowIfSakashoException().ShowDialogIfGameException();
		}

		/// <summary>
		/// Sets only the current rank to obj.ID; the max rank is left unchanged.
		/// </summary>
		private void _MakeRankButton(RankModel obj)
		{
			AddButton(obj.RankName, () => 
				{
					RankMatchService rankMatchService = new RankMatchService ();

					UserRankMatchModel userRank = rankMatchService.CurrentUserRankMatch (TimeManager.Instance.GetCurrentJSTTime());
					userRank.UpdateRank (obj.ID);

					var transaction = new StorableDaoTransaction();
					rankMatchService.Store(userRank, transaction);

					// The scene reloads only inside Subscribe, so it waits for the commit to emit.
					// Failures go through the rethrow and dialog handlers instead.
					transaction.Commit()
					.RethrowIfSakashoException()
					.ShowDialogIfGameException()
					.Subscribe(_ =>
						{
							SceneSwitcher.SwitchScene (Scenes.Colosseum);
						});
				});
		}

		private void _MakeRankButton(int id)
		{

		}


		/// <summary>
		/// The rate is parsed with uint.Parse without a check, so empty, negative or non-numeric
		/// input throws.
		/// </summary>
		private void _MakeRateButton()
		{
			AddInputField("SetRate",
				(input) => {

					RankMatchService rankMatchService = new RankMatchService ();
					UserRankMatchModel userRank = rankMatchService.CurrentUserRankMatch (TimeManager.Instance.GetCurrentJSTTime());

					userRank.UpdateRate (uint.Parse(input));

					var transaction = new StorableDaoTransaction();
					rankMatchService.Store(userRank, transaction);

					transaction.Commit()
					.RethrowIfSakashoException()
					.ShowDialogIfGameException()
					.Subscribe(_ =>
						{
							SceneSwitcher.SwitchScene (Scenes.Colosseum);
						});
				},
				string.Empty
				);
		}

		/// <summary>
		/// Copies the current rank into the max rank, so the two match after commit.
		/// </summary>
		private void _MakeMaxRankToCurrentRankButton()
		{
			AddButton ("SetMaxRank\nTo Current",
				() =>
				{
					RankMatchService rankMatchService = new RankMatchService ();

					UserRankMatchModel userRank = rankMatchService.CurrentUserRankMatch (TimeManager.Instance.GetCurrentJSTTime());
					userRank.UpdateMaxRank (userRank.Rank);

					var transaction = new StorableDaoTransaction();
					rankMatchService.Store(userRank, transaction);

					transaction.Commit()
					.RethrowIfSakashoException()
					.ShowDialogIfGameException()
					.Subscribe(_ =>
						{
							SceneSwitcher.SwitchScene (Scenes.Colosseum);
						});
				});
		}

		private void _SetupEventMatchMenu()
		{
			this.AddLabel("Colesseum : EventMatch");

			AddInputField("GivePoint",
				(input) =>
				{
					EventMatchService service = new EventMatchService ();
					// Reads the user's event match record for the current JST time and unwraps its
					// model for mutation.
					var userEventMatch = service.GetCurrentUserEventMatch (TimeManager.Instance.GetCurrentJSTTime()).GetModel();

					// Parsed without a check, so invalid input throws before anything is stored.
					uint point = uint.Parse (input);
					userEventMatch.UpdatePoint (point);

					var transaction = new StorableDaoTransaction();
					service.Store (userEventMatch, transaction);

					transaction.Commit()
					.RethrowIfSakashoException()
					.ShowDialogIfGameException()
					.Subscribe(_ =>
						{
							SceneSwitcher.SwitchScene (Scenes.Colosseum);
						});
				}, 
				string.Empty
				);
			AddInputField("EventMatch\nNpcId",
				(input) =>
				{
					this._GoToBattleWithNPC(input, BattleType.EventBattle);
				},
				string.Empty
				);

			// Calls Lose twice with THREE_TIMES_LOSE_END, then closes the debug window and reloads
			// the scene after commit. "3Lose" below repeats this three times.
			AddButton ("2Lose",
				() => 
				{
					EventMatchService service = new EventMatchService ();
					var userEventMatch = service.GetCurrentUserEventMatch (TimeManager.Instance.GetCurrentJSTTime()).GetModel();
					EventMatchModel eventMatch = service.CurrentEventMatch (TimeManager.Instance.GetCurrentJSTTime(), 0);

					for (int i = 0; i < 2; i++)
					{
						userEventMatch.Lose (EventMatchType.THREE_TIMES_LOSE_END);
					}

					var transaction = new StorableDaoTransaction();
					service.Store (userEventMatch, transaction);

					transaction.Commit()
					.RethrowIfSakashoException()
					.ShowDialogIfGameException()
					.Subscribe(_ =>
						{
							this.SwitchDebugWindow(false);
							SceneSwitcher.SwitchScene (Scenes.Colosseum);
						});
				});

			AddButton ("3Lose",
				() => 
				{
					EventMatchService service = new EventMatchService ();
					var userEventMatch = service.GetCurrentUserEventMatch (TimeManager.Instance.GetCurrentJSTTime()).GetModel();
					EventMatchModel eventMatch = service.CurrentEventMatch (TimeManager.Instance.GetCurrentJSTTime(), 0);

					for (int i = 0; i < 3; i++)
					{
						userEventMatch.Lose (EventMatchType.THREE_TIMES_LOSE_END);
					}

					var transaction = new StorableDaoTransaction();
					service.Store (userEventMatch, transaction);

					transaction.Commit()
					.RethrowIfSakashoException()
					.ShowDialogIfGameException()
					.Subscribe(_ =>
						{
							this.SwitchDebugWindow(false);
							SceneSwitcher.SwitchScene (Scenes.Colosseum);
						});
				});
		}

		private void _GoToBattleWithNPC(string npcIdStr, BattleType battleType)
		{
			// Empty input shows a toast and returns. Non-numeric input still reaches uint.Parse
			// and throws.
			if (string.IsNullOrEmpty(npcIdStr))
			{
				Toast.Show("対戦するNPCのIdを入力してください");
				return;
			}

			uint npcId = uint.Parse(npcIdStr);
			BattleSceneParam param = this._CreateBattleParamByNpcId(npcId, battleType);

			// The battle title and background come from the controller's matching parameters,
			// keyed by MatchingParamKey names. The casts assume those value types.
			var matchingParam = ColosseumSceneController.Instance.CreateMatchingParam(battleType);

			string battleName = (string)matchingParam[MatchingParamKey.BattleName.ToString()];
			string subBattleName = (string)matchingParam[MatchingParamKey.SubBattleName.ToString()];
			param.SetBattleTitle(battleName, subBattleName);

			List<BattleBackgroundModel> backList = (List<BattleBackgroundModel>)matchingParam[MatchingParamKey.BackgroundCandidateList.ToString()];
			// Seeding with SelfInternalRandom makes the background choice repeatable for the same
			// param. For example, equal seeds pick the same list element.
			BattleBackgroundModel backModel = backList.RandomElementAt(new System.Random(param.SelfInternalRandom));
			param.SetBackground(backModel.BackgroundId, backModel.BgmName);

			SceneSwitcher.SwitchScene(Scenes.Battle, param);
		}


		private void _SetupCurrentTime()
		{
			DateTime? currentTime = TimeManager.Instance.DebugCurrentDateTime;
			// Shows "---" when no debug time override is set.
			string timeStr = (currentTime.HasValue) ? (currentTime.ToString()) : ("---");

			AddLabel("Debug Current Time: " + timeStr);

			AddInputField("Set",
				(input) =>
				{
					if (string.IsNullOrEmpty (input))
					{
						Toast.Show ("Error: デバッグ時間に値が入力されていません");
						return;
					}

					// TryParse overwrites this initial value. On failure it shows a toast and the
					// scene is left as is.
					DateTime result = DateTime.Now;
					if (!DateTime.TryParse(input, out result))
					{
						Toast.Show ("Error: デバッグ時間のフォーマットが正しくありません");
						return;
					}

					// The window closes, then the override is applied before the scene reloads, so
					// the new scene reads the new time.
					this.SwitchDebugWindow(false);
					TimeManager.Instance.SetCurrentTimeForDebug(result);
					SceneSwitcher.SwitchScene (Scenes.Colosseum);
				}, 
				"2017/01/19 12:30:00");

			AddButton ("Reset",
				() =>
				{
					// Passing null clears the debug override.
					TimeManager.Instance.SetCurrentTimeForDebug(null);
					SceneSwitcher.SwitchScene (Scenes.Colosseum);
				});
		}

	}
}
