/*
 * Switches the arena screen between its view controllers: a landing view, guardian selection, card
 * picking and deck detail. Initialize gives each serialized view the shared header, footer and
 * modal manager, indexes the views by their concrete type, registers one parameter builder per
 * destination type, and subscribes to view events that trigger transitions. ShowInit chooses the
 * first view from the user's challenge record. _Transit then builds the next view's parameter,
 * blocks touches, closes the current view and opens the next one, and on the open callback clears
 * the block and shows a first-time tutorial for that view. Initialize must run before ShowInit,
 * because every transition reads the maps and repositories it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Mana.Framework.GameComponent;
using Mana.GameComponent.Arena.Controller.ViewController;
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Arena.UI.DeckDetail;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Tutorial;
using Mana.Model;
using Mana.Model.Arena;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Reward;
using Mana.Model.SceneParameter;
using Mana.Model.Tutorial;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;

namespace Mana.GameComponent.Arena.Controller
{
	/// <summary>
	/// Views never call each other; they raise events, and this class turns each event into a
	/// transition.
	/// </summary>
	public class ArenaTransitionController : GameBehaviour
	{
		[SerializeField]
		List<ArenaViewControllerBase> _arenaViewControllerBaseList;

		[SerializeField]
		ArenaMainHeader _arenaMainHeader;

		[SerializeField]
		ArenaMainFooter _arenaMainFooter;

		[SerializeField]
		CommonTutorialController _tutorialController;

		ArenaSceneController _rootController;

		/// <summary>
		/// Null until the first _Transit; after that it changes only once the old view's close
		/// animation has finished.
		/// </summary>
		ArenaViewControllerBase _currentViewController;

		ModalWindowManager _modalWindowManager;

		/// <summary>
		/// Holds the scene parameter only while ShowInit runs, so the landing parameter builder can
		/// use the point transition it carries.
		/// </summary>
		ArenaSceneParam _arenaSceneParam;

		/// <summary>
		/// Keyed by exact runtime type, so a view whose class derives from one of these types would
		/// not be found under the base type.
		/// </summary>
		Dictionary<Type, ArenaViewControllerBase> _transitionMap;

		/// <summary>
		/// A destination without an entry here makes the lookup in _Transit throw
		/// KeyNotFoundException.
		/// </summary>
		Dictionary<Type, Func<ArenaViewControllerBase, ArenaViewControllerParamBase>> _viewParamGeneratorMap;

		TutorialBattleAnimationRepository _tutorialBattleAnimationRepository;

		UserArenaChallengeRepository _userArenaChallengeRepository;

		/// <summary>
		/// Guard and Clear must use the same key so that the block set by one transition is the one
		/// lifted when it ends.
		/// </summary>
		readonly static string _TOUCH_GUARD_KEY_TRANSITION = "ARENA_TRANSITION";
		public void Initialize(ArenaSceneController rootController, ModalWindowManager modalWindowManager)
		{
			_rootController = rootController;
			_modalWindowManager = modalWindowManager;

			_arenaViewControllerBaseList.ForEach((arenaViewBase) =>
													{
														arenaViewBase.Initialize(_arenaMainHeader, _arenaMainFooter, _modalWindowManager);
													});
			// ToDictionary throws ArgumentException if two list entries share a runtime type.
			_transitionMap = _arenaViewControllerBaseList.ToDictionary(x => x.GetType(), x => x);

			_viewParamGeneratorMap = new Dictionary<Type,Func<ArenaViewControllerBase,ArenaViewControllerParamBase>>();
			_viewParamGeneratorMap[typeof(ArenaLandingViewController)] = _GetArenaLandingViewControllerParam;
			_viewParamGeneratorMap[typeof(GuardianSelectListViewController)] = _GetGuardianSelectListViewControllerParam;
			_viewParamGeneratorMap[typeof(CardPickViewController)] = _GetCardPickViewControllerParam;
			_viewParamGeneratorMap[typeof(ArenaDeckDetailViewController)] = _GetArenaDeckDetailViewControllerParam;

			// Repositories are created here, after the maps, because the tutorial setup below
			// reads the animation repository and the callbacks need _transitionMap.
			_InitializeRepository();
			_InitializeCallback();
			const uint animationId = 8; // アリーナ用チュートリアル
			var modelList = _tutorialBattleAnimationRepository.CreateByAnimationId(animationId);
			_tutorialController.Initialize(modelList);
		}

		T _GetViewController<T>() where T : ArenaViewControllerBase
		{
			// Throws KeyNotFoundException if no view of type T is in the serialized list.
			return (T)_transitionMap[typeof(T)];
		}

		void _InitializeRepository()
		{
			_userArenaChallengeRepository = new UserArenaChallengeRepository();
			_tutorialBattleAnimationRepository = new TutorialBattleAnimationRepository(MasterContextMap.Default);
		}

		void _InitializeCallback()
		{
			// Entering the arena by either fee leads to guardian selection. A saved guardian pick
			// leads to card picking, and finishing all card picks returns to landing.
			_GetViewController<ArenaLandingViewController>().onEnterByArenaChip += () =>
			{
				_Transit<GuardianSelectListViewController>();
			};

			_GetViewController<ArenaLandingViewController>().onEnterByGem += () =>
			{
				_Transit<GuardianSelectListViewController>();
			};

			_GetViewController<ArenaLandingViewController>().onDeckDetailButtonClicked += () =>
			{
				_Transit<ArenaDeckDetailViewController>();
			};

			_GetViewController<GuardianSelectListViewController>().onPickAndSaved += () =>
			{
				_Transit<CardPickViewController>();
			};

			_GetViewController<CardPickViewController>().onAllCardPickFinished += () =>
			{
				_Transit<ArenaLandingViewController>();
			};
		}

		ArenaViewControllerParamBase _GetArenaLandingViewControllerParam(ArenaViewControllerBase nextView)
		{
			// Null when the user has no challenge record; the next line treats that case as not
			// entered.
			var arenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();

			var isEntered = arenaChallengeModel != null && arenaChallengeModel.IsEntered;
			// Counts are zero unless a challenge is in progress, so a new or missing record gives
			// a transition of (0, 0, 0, 0).
			var winCount = isEntered ? arenaChallengeModel.WinCount : 0;
			var currentWinCount = winCount;
			var loseCount = isEntered ? arenaChallengeModel.LoseCount : 0;
			var currentLoseCount = loseCount;

			// True only while ShowInit runs with a scene parameter that reports a change.
			// Otherwise the transition shows no change; for example, 3 wins and 1 loss give (3, 3,
			// 1, 1).
			var isDirty = _arenaSceneParam != null && _arenaSceneParam.ArenaPointTransition.HasDifference;
			ArenaPointTransition pointTransition = null;
			var footerShowTrigger = ArenaMainFooter.AnimationTrigger.None;
			if (isDirty)
			{
				pointTransition = _arenaSceneParam.ArenaPointTransition;
			}
			else
			{
				pointTransition = new ArenaPointTransition(winCount, currentWinCount, loseCount, currentLoseCount);
			}

			// The builder runs before the old view closes, so _currentViewController is still the
			// view being left. The footer slides in only when arriving from card picking.
			if (_currentViewController is CardPickViewController)
			{
				footerShowTrigger = ArenaMainFooter.AnimationTrigger.In;
			}

			// The back button on landing leaves for the main menu.
			var param = new ArenaLandingViewControllerParam(pointTransition, footerShowTrigger, _GotoPreviousScene);
			return param;
		}

		ArenaViewControllerParamBase _GetGuardianSelectListViewControllerParam(ArenaViewControllerBase nextView)
		{
			var param = new GuardianSelectListViewControllerParam(_GotoPreviousScene);
			return param;
		}

		ArenaViewControllerParamBase _GetCardPickViewControllerParam(ArenaViewControllerBase nextView)
		{
			var param = new CardPickViewControllerParam(_GotoPreviousScene);
			return param;
		}

		ArenaViewControllerParamBase _GetArenaDeckDetailViewControllerParam(ArenaViewControllerBase nextView)
		{
			// The back button on deck detail returns to landing.
			var param = new ArenaDeckDetailViewControllerParam(() => 
																{
																	_Transit<ArenaLandingViewController>();
																});
			return param;
		}

		public void ShowInit(ArenaSceneParam sceneParam)
		{
			var userArenaChallenge = _userArenaChallengeRepository.CreateSingleOrDefault();

			_arenaSceneParam = sceneParam;

			// Checks run in order. A missing, unentered or retired challenge goes to landing. An
			// entered challenge with no guardian goes to guardian selection. A deck whose card
			// count differs from Config.VALID_DECK_CARD_NUM goes to card picking. A complete deck
			// goes to landing.
			if (userArenaChallenge == null ||
				!userArenaChallenge.IsEntered ||
				userArenaChallenge.IsRetired)
			{
				_Transit<ArenaLandingViewController>();
			}
			else if (userArenaChallenge.GuardianId == 0)
			{
				_Transit<GuardianSelectListViewController>();
			}
			else if (userArenaChallenge.CardIds.Length != Config.VALID_DECK_CARD_NUM)
			{
				_Transit<CardPickViewController>();
			}
			else
			{
				_Transit<ArenaLandingViewController>();
			}

			// Cleared after the synchronous parameter build inside _Transit, so later landing
			// transitions do not replay the scene's point change.
			_arenaSceneParam = null;
		}

		void _Transit<T>()
		{
			var nextViewType = typeof(T);
			// The assert fails first with a readable message that names the missing type, before
			// the indexer below would throw.
			MANA_ASSERT.HasKey(_transitionMap, nextViewType, string.Format("存在しない遷移先です:{0}", nextViewType));
			var nextViewController = _transitionMap[nextViewType];

			// On the first transition the next view is also the current one, so the branch below
			// opens it without closing anything.
			if (_currentViewController == null)
			{
				_currentViewController = nextViewController;
			}

			// The parameter is built before Close, which is why builders can still inspect the
			// outgoing view.
			var viewParamGeneratorFunc = _viewParamGeneratorMap[nextViewType];
			var arenaViewControllerParam = viewParamGeneratorFunc(nextViewController);

			// The block is lifted only in onAnimationEnd, so touches stay blocked until the opened
			// view invokes its callback.
			TouchGuardManager.Instance.Guard(_TOUCH_GUARD_KEY_TRANSITION);

			Action onAnimationEnd = () =>
										{
											TouchGuardManager.Instance.Clear(_TOUCH_GUARD_KEY_TRANSITION);
                                            _CheckAndShowTutorial();
										};

			// Reached on the first transition, or when the target view is already showing; the
			// view is then reopened with a new parameter.
			if (_currentViewController == nextViewController)
			{
				_currentViewController.Open(arenaViewControllerParam, onAnimationEnd);
			}
			else
			{
				_currentViewController.Close(() => 
											{
												
												// The current view is switched only after the close
												// animation ends, so the tutorial check in
												// onAnimationEnd sees the new view.
												_currentViewController = nextViewController;
												nextViewController.Open(arenaViewControllerParam, onAnimationEnd);
											});
			}
		}

		void _GotoPreviousScene()
		{
			SceneSwitcher.SwitchScene(Scenes.MainMenu);
		}

        void _CheckAndShowTutorial()
        {
            // The tutorial is chosen by the view now showing; deck detail has none.
            if (_currentViewController is ArenaLandingViewController)
            {
                // A missing challenge record selects the "landing closed" tutorial; any record
                // selects the "landing opened" one.
                var arenaModel = _userArenaChallengeRepository.CreateSingleOrDefault();
                if (arenaModel == null)
                {
                    _CheckAndShowTutorial(TutorialManager.TutorialKey.ArenaLandingClosed, () =>
                    {
                        _tutorialController.ShowTutorial(TutorialEventTrigger.ArenaFirstLandingClosed);
                    });
                    return;
                }
                else
                {
                    _CheckAndShowTutorial(TutorialManager.TutorialKey.ArenaLandingOpened, () =>
                    {
                        _tutorialController.ShowTutorial(TutorialEventTrigger.ArenaFirstLandingOpened);
                    });
                    return;
                }
            }
            else if (_currentViewController is GuardianSelectListViewController)
            {
                _CheckAndShowTutorial(TutorialManager.TutorialKey.ArenaGuardianPick, () =>
                {
                    _tutorialController.ShowTutorial(TutorialEventTrigger.ArenaGuardianPickFirstLanding);
                });
                return;
            }
            else if (_currentViewController is CardPickViewController)
            {
                _CheckAndShowTutorial(TutorialManager.TutorialKey.ArenaCardPick, () =>
                {
                    _tutorialController.ShowTutorial(TutorialEventTrigger.ArenaCardPickFirstLanding);
                });
                return;
            }
        }

        void _CheckAndShowTutorial(TutorialManager.TutorialKey tutorialKey, Action onProgress)
        {
            var tutorialManager = TutorialManager.Instance;
            // Each key is shown at most once: the tutorial runs only if its key is unfinished, and
            // is then marked complete.
            if (!tutorialManager.IsFinished(tutorialKey))
            {
                onProgress();
                tutorialManager.CompleteTutorial(tutorialKey, string.Empty, true);
            }
        }
	}
}
