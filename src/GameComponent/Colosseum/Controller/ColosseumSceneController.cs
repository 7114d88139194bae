/*
 * Sets up the colosseum scene: it builds a service manager, starts the child controllers, picks
 * the first screen and assembles the matching parameters for rank and event battles. Initialize
 * must run first, because it sets ServiceManager, CurrentDateTime and the scene parameter that
 * later calls read. PostInitialize refreshes the rank and event panels, then routes to deck select
 * or the main view. CreateMatchingParam reads the models that the panel refresh left in the rank
 * and event controllers. The banner methods look up the user's event match record and store it
 * through a transaction.
 */
using System;
using System.Collections.Generic;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.Battle;
using Mana.Model.Colosseum.EventMatch;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using Mana.Service.Colosseum;
using Mana.Service.Colosseum.Manager;
using Mana.Service.PvP;
using Mana.TransactionObject;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Colosseum.Controller
{
	/// <summary>
	/// Child controllers come from the serialized fields below; the properties only expose them.
	/// </summary>
	public class ColosseumSceneController : SceneSingleton<ColosseumSceneController>
	{
		public ColosseumTransitionController TransitionController
		{
			get
			{
				return this._transitionController;
			}
		}

		public ColosseumRankMatchController RankMatchControlller
		{
			get
			{
				return this._rankMatchController;
			}
		}

		public ColosseumEventMatchController EventMatchController
		{
			get
			{
				return this._eventMatchController;
			}
		}

		public ColosseumDeckController DeckController
		{
			get
			{
				return this._deckController;
			}
		}

		public CommonMatchingController MatchingController
		{
			get
			{
				return this._matchingController;
			}
		}

		public CommonTutorialController TutorialController
		{
			get
			{
				return this._tutorialController;
			}
		}

		public ColosseumServiceManager ServiceManager { get; private set; }

		/// <summary>
		/// Set once in Initialize and not refreshed here, so every period check in this class
		/// except the rank lookup in CreateMatchingParam uses the time the scene was entered.
		/// </summary>
		public DateTime CurrentDateTime { get; private set; }

		public void Initialize(DateTime nowTime)
		{
			// The parameter is kept because PostInitialize later reads NextState from it.
			this._sceneParam = SceneSwitcher.GetAndDestroyParam<ColosseumSceneParam>();
			this.ServiceManager = new ColosseumServiceManager();
			this.ServiceManager.Initialize();
			this.CurrentDateTime = nowTime;
			// Initialized before the transition and matching controllers, which both receive this
			// manager.
			this._modalWindowManager.Initialize();
			// Each controller gets this scene controller, so ServiceManager must already exist, as
			// it does from the lines above.
			this._rankMatchController.Initialize(this);
			this._eventMatchController.Initialize(this);
			this._deckController.Initialize(this);
			this._transitionController.Initialize(this, this._modalWindowManager);
			this._matchingController.Initialize(this._modalWindowManager, new MultiplayServerService().GetMultiplayServerAppId(SakashoLoginSetting.SakashoGameId));
			// Cached once; rank battles copy it into their own candidate list.
			this._randomBackgroundModelList = this.ServiceManager.BattleBackgroundRepository.CreateAvailableBackgroundList();
			uint animationID = 3U;
			List<TutorialBattleAnimationModel> animationModelList = this.ServiceManager.TutorialAnimationRepository.CreateByAnimationId(animationID);
			this._tutorialController.Initialize(animationModelList);
		}

		public void PostInitialize()
		{
			// Runs first so the rank and event controllers hold their models before any deck
			// select screen is shown.
			this.UpdateMatchPanel();
			ColosseumSceneParam.State nextState = this._sceneParam.NextState;
			// RankDeck opens rank deck select, and EventDeck opens event deck select only while an
			// event match is opened. Otherwise, and for any other state, the main view opens with
			// no match mode.
			if (nextState != ColosseumSceneParam.State.RankDeck)
			{
				if (nextState != ColosseumSceneParam.State.EventDeck)
				{
					this._transitionController.ShowMain(PvPViewState.MatchMode.None);
				}
				else
				{
					EventMatchModel eventMatchModel = this.ServiceManager.EventMatchService.CurrentOpenedEventMatch(this.CurrentDateTime);
					if (eventMatchModel == null)
					{
						this._transitionController.ShowMain(PvPViewState.MatchMode.None);
					}
					else
					{
						this._transitionController.ShowDeckSelect(PvPViewState.MatchMode.EventMatch);
					}
				}
			}
			else
			{
				this._transitionController.ShowDeckSelect(PvPViewState.MatchMode.RankMatch);
			}
		}

		/// <summary>
		/// Keys are MatchingParamKey names. Every path adds UserProfile, UserRank, PvpCpuUser,
		/// BattleName, SubBattleName, BackgroundCandidateList and InitPlacementModelList, and
		/// RankingOrder is added only while a rank match is current. For a battle type other than
		/// the two handled, the names stay empty, the lists stay empty and the CPU user stays null.
		/// Dictionary.Add throws on a repeated key, so each key is added once per path.
		/// </summary>
		public Dictionary<string, object> CreateMatchingParam(BattleType battleType)
		{
			Dictionary<string, object> matchingParam = new Dictionary<string, object>();
			string battleName = string.Empty;
			string subBattleName = string.Empty;
			List<BattleBackgroundModel> backgroundCandidateList = new List<BattleBackgroundModel>();
			List<InitPlacementModel> initPlacementModelList = new List<InitPlacementModel>();
			PvpCpuUser pvpCpuUser = null;
			UserProfile userProfile = this.ServiceManager.UserProfileService.CreateCurrentUserProfile();
			RankModel userRank = this.ServiceManager.UserProfileService.CreateCurrentUserRank(this.CurrentDateTime);
			matchingParam.Add(MatchingParamKey.UserProfile.ToString(), userProfile);
			matchingParam.Add(MatchingParamKey.UserRank.ToString(), userRank);
			RankMatchService rankMatchService = this.ServiceManager.RankMatchService;
			// Uses the TimeManager JST time rather than CurrentDateTime.
			RankMatchModel rankMatchModel = rankMatchService.CurrentRankMatch(GameSingleton<TimeManager>.Instance.GetCurrentJSTTime());
			if (rankMatchModel != null)
			{
				RankingService rankingService = this.ServiceManager.RankingService;
				RankData selfRankData = rankingService.GetSelfRankData(userProfile, rankMatchModel.UniqueKey);
				// With no self rank data the order is 0; a Rank of 12 becomes 12u.
				uint rankingOrder = (selfRankData == null) ? 0U : (uint)selfRankData.Rank;
				matchingParam.Add(MatchingParamKey.RankingOrder.ToString(), rankingOrder);
			}
			switch (battleType)
			{
			case BattleType.RankBattle:
			{
				// Depends on the model that UpdateMatchPanel set through SetData; a null model
				// would throw at .Rank.
				UserRankMatchModel currentUserRankMatchModel = this._rankMatchController.CurrentUserRankMatchModel;
				RankModel rankModel = rankMatchService.FindRank(currentUserRankMatchModel.Rank);
				battleName = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_RANK_BATTLE_TITLE", new object[0]);
				subBattleName = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_RANK_BATTLE_SUB_TITLE", new object[]
				{
					rankModel.RankName
				});
				backgroundCandidateList.AddRange(this._randomBackgroundModelList);
				pvpCpuUser = this.ServiceManager.PvpCpuService.SearchByRank(currentUserRankMatchModel.Rank);
				matchingParam.Add(MatchingParamKey.UserRankMatch.ToString(), currentUserRankMatchModel);
				// Explicit null so that both match keys exist whichever battle type is built.
				matchingParam.Add(MatchingParamKey.UserEventMatch.ToString(), null);
				break;
			}
			case BattleType.EventBattle:
			{
				UserEventMatch userEventMatch = this._eventMatchController.CurrentUserEventMatch;
				// The rate falls back to 0 when the controller holds no user event match.
				int rate = (userEventMatch == null) ? 0 : ((int)userEventMatch.Rate);
				EventMatchModel currentEventMatchModel = this._eventMatchController.CurrentEventMatchModel;
				battleName = currentEventMatchModel.EventName;
				subBattleName = this._eventMatchController.CurrentEventLeagueModel.LeagueName;
				BattleBackgroundModel battleBackgroundModel = this.ServiceManager.BattleBackgroundRepository.CreateById(currentEventMatchModel.BattleBGID);
				backgroundCandidateList.Add(battleBackgroundModel);
				// Keeps only placements whose BattleId equals this event's ID and whose type is
				// EventBattle.
				initPlacementModelList = this.ServiceManager.InitPlacementRepository.CreateAll().FindAll((InitPlacementModel obj) => currentEventMatchModel.ID == obj.BattleId && obj.BattleType == BattleType.EventBattle);
				// The CPU opponent is the one with the closest rate for the user's rank within
				// this event.
				pvpCpuUser = this.ServiceManager.PvpCpuService.SearchClosestRateCpuUser(userEventMatch.GetModel().RankId, rate, currentEventMatchModel.ID);
				matchingParam.Add(MatchingParamKey.UserRankMatch.ToString(), null);
				matchingParam.Add(MatchingParamKey.UserEventMatch.ToString(), userEventMatch.GetModel());
				break;
			}
			}
			matchingParam.Add(MatchingParamKey.PvpCpuUser.ToString(), pvpCpuUser);
			matchingParam.Add(MatchingParamKey.BattleName.ToString(), battleName);
			matchingParam.Add(MatchingParamKey.SubBattleName.ToString(), subBattleName);
			matchingParam.Add(MatchingParamKey.BackgroundCandidateList.ToString(), backgroundCandidateList);
			matchingParam.Add(MatchingParamKey.InitPlacementModelList.ToString(), initPlacementModelList);
			return matchingParam;
		}

		public void UpdateMatchPanel()
		{
			this._UpdateRankAndEventMatch(this.CurrentDateTime);
		}

		/// <summary>
		/// With an opened rank match, its data is set and the event panel is updated. Without one,
		/// the rank panel switches to coming soon. If a current but unopened rank match still
		/// exists, its data is set and events are updated anyway. If none exists, the event panel
		/// shows coming soon with no button.
		/// </summary>
		private void _UpdateRankAndEventMatch(DateTime nowTime)
		{
			RankMatchService rankMatchService = this.ServiceManager.RankMatchService;
			RankMatchModel rankMatchModel = rankMatchService.CurrentOpendRankMatch(nowTime);
			UserRankMatchModel userRankMatch = null;
			if (rankMatchModel == null)
			{
				this._rankMatchController.SwitchToCommingSoon();
				rankMatchModel = rankMatchService.CurrentRankMatch(nowTime);
				if (rankMatchModel == null)
				{
					this._eventMatchController.SwitchToCommingSoon(false);
				}
				else
				{
					userRankMatch = rankMatchService.FindOrCreateUserRankMatchModel(rankMatchModel.ID);
					this._rankMatchController.SetData(rankMatchModel, userRankMatch);
					this._UpdateEventMatch(nowTime, userRankMatch);
				}
			}
			else
			{
				userRankMatch = rankMatchService.FindOrCreateUserRankMatchModel(rankMatchModel.ID);
				this._rankMatchController.SetData(rankMatchModel, userRankMatch);
				this._UpdateEventMatch(nowTime, userRankMatch);
			}
		}

		/// <summary>
		/// With no opened event, the coming-soon button shows only when CurrentEventMatch finds a
		/// match for nowTime with 0.0 as its second argument.
		/// </summary>
		private void _UpdateEventMatch(DateTime nowTime, UserRankMatchModel userRankMatch)
		{
			EventMatchService eventMatchService = this.ServiceManager.EventMatchService;
			EventMatchModel eventMatchModel = eventMatchService.CurrentOpenedEventMatch(nowTime);
			if (eventMatchModel == null)
			{
				EventMatchModel eventMatchModel2 = eventMatchService.CurrentEventMatch(nowTime, 0.0);
				bool needShowButton = eventMatchModel2 != null;
				this._eventMatchController.SwitchToCommingSoon(needShowButton);
			}
			else
			{
				// Reads CurrentDateTime rather than nowTime; the two match when called from
				// UpdateMatchPanel.
				UserEventMatch userEventMatch = eventMatchService.GetCurrentUserEventMatch(this.CurrentDateTime);
				if (userEventMatch == null)
				{
					// A missing user record is built from the rank match model and wrapped with
					// its reward list; it is not stored here.
					UserEventMatchModel data = eventMatchService.CreateUserEventMatchModel(nowTime, userRankMatch);
					userEventMatch = new UserEventMatch(data, eventMatchService.GetRewardList(data));
				}
				EventLeagueModel eventLeagueModel = eventMatchService.GetEventLeagueModel(userEventMatch.GetModel().EventLeagueId);
				this._eventMatchController.SetData(eventMatchModel, eventLeagueModel, userEventMatch);
			}
		}

		/// <summary>
		/// True only when a rank match is opened, an event match is opened and no user event record
		/// is found.
		/// </summary>
		public bool NeedShowBegginingBanner()
		{
			RankMatchModel rankMatchModel = this.ServiceManager.RankMatchService.CurrentOpendRankMatch(this.CurrentDateTime);
			if (rankMatchModel == null)
			{
				return false;
			}
			EventMatchModel eventMatchModel = this.ServiceManager.EventMatchService.CurrentOpenedEventMatch(this.CurrentDateTime);
			UserEventMatch currentUserEventMatch = this.ServiceManager.EventMatchService.GetCurrentUserEventMatch(this.CurrentDateTime);
			return currentUserEventMatch == null && eventMatchModel != null;
		}

		public void SetShowBegginingBanner()
		{
			UserEventMatch currentUserEventMatch = this.ServiceManager.EventMatchService.GetCurrentUserEventMatch(this.CurrentDateTime);
			UserEventMatchModel userEventMatchModel;
			// Without an existing record, a new one is derived from the current user rank match,
			// as _UpdateEventMatch does.
			if (currentUserEventMatch == null)
			{
				UserRankMatchModel currentUserRankMatchModel = this.ServiceManager.RankMatchService.CurrentUserRankMatch(this.CurrentDateTime);
				userEventMatchModel = this.ServiceManager.EventMatchService.CreateUserEventMatchModel(this.CurrentDateTime, currentUserRankMatchModel);
			}
			else
			{
				userEventMatchModel = currentUserEventMatch.GetModel();
			}
			StorableDaoTransaction storableDaoTransaction = new StorableDaoTransaction();
			this.ServiceManager.EventMatchService.Store(userEventMatchModel, storableDaoTransaction);
			// The commit result is ignored; AddTo ties the subscription to this component's
			// lifetime.
			storableDaoTransaction.Commit().Subscribe(delegate(SakashoSavePlayerData.Result _)
			{
			}).AddTo(this);
		}

		[SerializeField]
		private ColosseumTransitionController _transitionController;

		[SerializeField]
		private ColosseumRankMatchController _rankMatchController;

		[SerializeField]
		private ColosseumEventMatchController _eventMatchController;

		[SerializeField]
		private ColosseumDeckController _deckController;

		[SerializeField]
		private CommonMatchingController _matchingController;

		[SerializeField]
		private ModalWindowManager _modalWindowManager;

		[SerializeField]
		private CommonTutorialController _tutorialController;

		/// <summary>
		/// Filled in Initialize. AddRange copies its entries, so changes to a candidate list leave
		/// this list unchanged.
		/// </summary>
		private List<BattleBackgroundModel> _randomBackgroundModelList;

		private ColosseumSceneParam _sceneParam;
	}
}
