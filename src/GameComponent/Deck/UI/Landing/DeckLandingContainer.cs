/*
 * Shows and hides the deck landing panel and forwards its three button clicks (deck list, card
 * list, deck recipe) to public events. The events default to empty delegates, so the click methods
 * can raise them without null checks. Awake caches the AnimatorHandler and CanvasGroup, and Show
 * and Hide depend on those cached values.
 */
using Mana.Library.Animation;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Landing
{
	/// <summary>
	/// デッキランディングコンテナ.
	/// </summary>
	[UnityEngine.RequireComponent( typeof( AnimatorHandler ) )]
	public class DeckLandingContainer : GameBehaviour
	{
		private AnimatorHandler _animatorHandler;
		private UnityEngine.CanvasGroup _canvasGroup;

		public event System.Action onDeckListButtonClicked = delegate {};
		public event System.Action onCardListButtonClicked = delegate {};
		public event System.Action onDeckRecipeButtonClicked = delegate {};

		private enum AnimationTrigger
		{
			In,
			Out
		}

		private void Awake()
		{
			_animatorHandler = GetComponent<AnimatorHandler>();
			_canvasGroup = GetComponent<UnityEngine.CanvasGroup>();
		}

		//表示
		public void Show()
		{
			CachedGameObject.SetActive(true);
			_animatorHandler.Play( AnimationTrigger.In.ToString(), false );
		}

		//非表示
		public void Hide( System.Action callback = null )
		{
			_animatorHandler.Play( AnimationTrigger.Out.ToString(), () =>
			{
				// The alpha is zeroed only after the Out animation completes and just before the
				// object is deactivated. Show never sets alpha back itself.
				_canvasGroup.alpha = 0f;
				CachedGameObject.SetActive( false );
				if( callback != null ) callback();
			}, false );
		}

		//---------------------------
		// Event callbacks
		//---------------------------
		public void OnDeckListButtonClicked()
		{
			onDeckListButtonClicked();
		}

		public void OnCardListButtonClicked()
		{
			onCardListButtonClicked();
		}

		public void OnDeckRecipeButtonClicked()
		{
			onDeckRecipeButtonClicked();
		}
	}
}
