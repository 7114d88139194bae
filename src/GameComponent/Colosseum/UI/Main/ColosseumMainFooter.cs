/*
 * Footer bar for the Colosseum main screen. It forwards back, past-ranking and ranking clicks as
 * events and shows the past-ranking button only in the Ranking state. Initialize puts it in
 * Default, which hides that button. Show and Hide only toggle the object, and Show ignores the
 * match mode it receives.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Main
{
	public class ColosseumMainFooter : GameBehaviour
	{
		public enum MainFooterState
		{
			Default,
			Ranking
		}

		[SerializeField]
		private GameObject _pastRankingButtonObject;

		/// <summary>
		/// Every event starts with an empty delegate so the forwarders can invoke it with no
		/// subscribers.
		/// </summary>
		public event Action onBackClicked = delegate
		{
		};

		public event Action onPastRankingClicked = delegate
		{
		};

		public event Action onRankingClicked = delegate
		{
		};

		/// <summary>
		/// The state is stored and SetState calls _SyncView, so the past-ranking button
		/// follows it.
		/// </summary>
		public ColosseumMainFooter.MainFooterState _currentState
		{
			get;
			private set;
		}

		public void Initialize()
		{
			this.SetState(ColosseumMainFooter.MainFooterState.Default);
		}

		public void Show(PvPViewState.MatchMode previousMatchMode)
		{
			base.CachedGameObject.SetActive(true);
		}

		public void Hide()
		{
			base.CachedGameObject.SetActive(false);
		}

		public void SetState(ColosseumMainFooter.MainFooterState state)
		{
			this._currentState = state;
			this._SyncView(state);
		}

		public void OnBackClicked()
		{
			this.onBackClicked();
		}

		public void OnPastRankingClicked()
		{
			this.onPastRankingClicked();
		}

		public void OnRankingClicked()
		{
			this.onRankingClicked();
		}

		/// <summary>
		/// A value outside the two members matches no case and leaves the button as it was.
		/// </summary>
		private void _SyncView(ColosseumMainFooter.MainFooterState state)
		{
			switch (state)
			{
			case ColosseumMainFooter.MainFooterState.Default:
				this._pastRankingButtonObject.SetActive(false);
				break;
			case ColosseumMainFooter.MainFooterState.Ranking:
				this._pastRankingButtonObject.SetActive(true);
				break;
			}
		}
	}
}
