/*
 * Drives the Colosseum landing screen's three animated parts: a center image, a rank match panel
 * and an event match panel. It turns clicks into outward events. Initialize must run before
 * OnEventMatchClicked, which may need the modal manager. Show must also run first, because it
 * stores the event model and user record that method reads. Choosing a match plays the panels out
 * and raises the match event only when the chosen panel's Out animation ends. Opening a detail
 * expands one panel and fades the other, and going back reverses this and raises onBackToMain when
 * the fade-in finishes.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library.Animation;
using Mana.Model.Colosseum.EventMatch;
using Mana.Model.EventMatch;
using Mana.Model.MasterData;
using Mana.Resource;
using Mana.Service.Colosseum;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Mana.GameComponent.Colosseum.UI.Main
{
	public class ColosseumMainContainer : GameBehaviour
	{
		/// <summary>
		/// Members are sent to the animator handlers as trigger strings via ToString, so each name
		/// must match a trigger on the animators.
		/// </summary>
		private enum _CenterImageTrigger
		{
			In,
			Out
		}

		/// <summary>
		/// Also sent as trigger strings via ToString to the rank and event panel handlers.
		/// </summary>
		private enum _MatchContainerTrigger
		{
			In,
			Out,
			FadeIn,
			FadeOut,
			Open,
			Close,
			Disabled
		}

		[SerializeField]
		private AnimatorHandler _centerImageAnimatorHandler;

		[SerializeField]
		private AnimatorHandler _rankMatchAnimatorHandler;

		[SerializeField]
		private AnimatorHandler _eventMatchAnimatorHandler;

		[SerializeField]
		private GameObject _eventMatchCutInPrefab;

		/// <summary>
		/// Every event starts with an empty delegate so the On* forwarders can invoke it with no
		/// subscribers.
		/// </summary>
		public event Action onPastRankingClicked = delegate
		{
		};

		public event Action onRewardClicked = delegate
		{
		};

		public event Action onRankMatchRewardClicked = delegate
		{
		};

		public event Action onEventMatchAnnounceClicked = delegate
		{
		};

		public event Action onMissionClicked = delegate
		{
		};

		public event Action<PvPViewState.MatchMode> onRankMatchClicked = delegate
		{
		};

		public event Action<PvPViewState.MatchMode> onEventMatchClicked = delegate
		{
		};

		public event Action onBackToMain = delegate
		{
		};

		/// <summary>
		/// Exact LoseNum at which a three-times-lose-end event opens the retry modal instead of
		/// entering the match.
		/// </summary>
		private static readonly int RESET_NUM_FOR_THREE_TIMES_LOSE_END_EVENT = 3;

		private UserEventMatch _userEventMatch;

		private EventMatchModel _eventMatchModel;

		private ModalWindowManager _modalWindowManager;

		private EventMatchService _eventMatchService;

		public void Initialize(ModalWindowManager modalWindowManager, EventMatchService eventMatchService)
		{
			this._modalWindowManager = modalWindowManager;
			this._eventMatchService = eventMatchService;
		}

		/// <summary>
		/// previousMatchMode names the panel being returned to. That panel plays In, the other
		/// plays FadeIn, and onBackToMain fires when the fade-in ends. Only the default branch
		/// activates the GameObject, and it plays no animation.
		/// </summary>
		public void Show(PvPViewState.MatchMode previousMatchMode, EventMatchModel eventMatchModel, UserEventMatch userEventMatch)
		{
			this._userEventMatch = userEventMatch;
			this._eventMatchModel = eventMatchModel;
			switch (previousMatchMode)
			{
			case PvPViewState.MatchMode.RankMatch:
				this._centerImageAnimatorHandler.Play(ColosseumMainContainer._CenterImageTrigger.In.ToString(), false);
				this._rankMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.In.ToString(), false);
				this._eventMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.FadeIn.ToString(), new Action(this.onBackToMain), false);
				break;
			case PvPViewState.MatchMode.EventMatch:
				this._centerImageAnimatorHandler.Play(ColosseumMainContainer._CenterImageTrigger.In.ToString(), false);
				this._rankMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.FadeIn.ToString(), new Action(this.onBackToMain), false);
				this._eventMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.In.ToString(), false);
				break;
			default:
				base.CachedGameObject.SetActive(true);
				break;
			}
		}

		public void Hide()
		{
			base.CachedGameObject.SetActive(false);
		}

		/// <summary>
		/// Spawns a new cut-in under targetTransform on each call and starts its opening for
		/// eventId. The instance is not kept here.
		/// </summary>
		public void ShowBeginningBanner(uint eventId, Transform targetTransform)
		{
			EventMatchCutIn eventMatchCutIn = CommonUITools.SpawnPrefab<EventMatchCutIn>(this._eventMatchCutInPrefab, targetTransform, true);
			eventMatchCutIn.ShowOpen(eventId);
		}

		/// <summary>
		/// The center image and event panel go out while the rank panel plays Out.
		/// onRankMatchClicked fires with RankMatch only in that Out animation's completion
		/// callback.
		/// </summary>
		public void OnRankMatchClicked()
		{
			this._centerImageAnimatorHandler.Play(ColosseumMainContainer._CenterImageTrigger.Out.ToString(), false);
			this._eventMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.FadeOut.ToString(), false);
			this._rankMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.Out.ToString(), delegate
			{
				this.onRankMatchClicked(PvPViewState.MatchMode.RankMatch);
			}, false);
		}

		public void OnRankMachRewardClicked()
		{
			this.onRankMatchRewardClicked();
		}

		/// <summary>
		/// Example: in a three-times-lose-end event with LoseNum 3, the retry modal opens for the
		/// event ID and no animation plays. With LoseNum 2 or 4, or any other event type, the panel
		/// animation runs and leads to onEventMatchClicked.
		/// </summary>
		public void OnEventMatchClicked()
		{
			if (this._eventMatchModel.EventMatchType == EventMatchType.THREE_TIMES_LOSE_END)
			{
				if (this._userEventMatch.LoseNum == ColosseumMainContainer.RESET_NUM_FOR_THREE_TIMES_LOSE_END_EVENT)
				{
					EventMatchRetryModalWindow eventMatchRetryModalWindow = this._modalWindowManager.Get<EventMatchRetryModalWindow>();
					eventMatchRetryModalWindow.Show(this._eventMatchModel.ID);
				}
				else
				{
					this.PlayEventMatchClieckedAnimation();
				}
			}
			else
			{
				this.PlayEventMatchClieckedAnimation();
			}
		}

		/// <summary>
		/// Event panel counterpart of OnRankMatchClicked. Being public, it lets callers start the
		/// match animation without the lose-count check.
		/// </summary>
		public void PlayEventMatchClieckedAnimation()
		{
			this._centerImageAnimatorHandler.Play(ColosseumMainContainer._CenterImageTrigger.Out.ToString(), false);
			this._rankMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.FadeOut.ToString(), false);
			this._eventMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.Out.ToString(), delegate
			{
				this.onEventMatchClicked(PvPViewState.MatchMode.EventMatch);
			}, false);
		}

		public void OnPastRankingClicked()
		{
			this.onPastRankingClicked();
		}

		public void OnRewardClicked()
		{
			this.onRewardClicked();
		}

		/// <summary>
		/// The rank panel plays Open while the center image and event panel go out. The touch guard
		/// is cleared with an empty key only after Open completes.
		/// </summary>
		public void OnRankMatchDetailClicked()
		{
			this._centerImageAnimatorHandler.Play(ColosseumMainContainer._CenterImageTrigger.Out.ToString(), false);
			this._eventMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.FadeOut.ToString(), false);
			this._rankMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.Open.ToString(), delegate
			{
				GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
			}, false);
		}

		/// <summary>
		/// Closes the rank detail and brings the center image back in. The event panel fades in and
		/// raises onBackToMain at the end, and the touch guard is cleared at once, not after the
		/// animation.
		/// </summary>
		public void OnRankMatchDetailBackClicked()
		{
			this._centerImageAnimatorHandler.Play(ColosseumMainContainer._CenterImageTrigger.In.ToString(), false);
			this._rankMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.Close.ToString(), false);
			this._eventMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.FadeIn.ToString(), new Action(this.onBackToMain), false);
			GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
		}

		/// <summary>
		/// Mirror of OnRankMatchDetailClicked for the event panel; the touch guard clears when its
		/// Open completes.
		/// </summary>
		public void OnEventMatchDetailClicked()
		{
			this._centerImageAnimatorHandler.Play(ColosseumMainContainer._CenterImageTrigger.Out.ToString(), false);
			this._rankMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.FadeOut.ToString(), false);
			this._eventMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.Open.ToString(), delegate
			{
				GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
			}, false);
		}

		/// <summary>
		/// Mirror of OnRankMatchDetailBackClicked. Here the rank panel's fade-in raises
		/// onBackToMain, and the touch guard clears immediately.
		/// </summary>
		public void OnEventMatchDetailBackClicked()
		{
			this._centerImageAnimatorHandler.Play(ColosseumMainContainer._CenterImageTrigger.In.ToString(), false);
			this._rankMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.FadeIn.ToString(), new Action(this.onBackToMain), false);
			this._eventMatchAnimatorHandler.Play(ColosseumMainContainer._MatchContainerTrigger.Close.ToString(), false);
			GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
		}

		public void OnEventMatchAnnounceClicked()
		{
			this.onEventMatchAnnounceClicked();
		}

		public void OnMissionClicked()
		{
			this.onMissionClicked();
		}
	}
}
