/*
 * Drives the deck editing panel: it builds the alliance filter toggles, fades the panel in and out
 * with DOTween, keeps the possession and generation tab pair in step, and re-raises the card
 * scroll view's flick and click callbacks as its own events. Initialize must run first, since it
 * sets the canvas group and the toggles that Show and Hide use. Show(UserDeck, int) builds on
 * Show(uint, bool): that call resets the tabs and starts the fade, then the deck, dust count and
 * filter state are recorded. Show and Hide each kill the other's running tween, so only the latest
 * fade finishes.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model.Card;
using Mana.Model.Deck;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.DeckEdit
{
	public class DeckEditContainer : GameBehaviour
    {
		[SerializeField]
		private CardThumbnailScrollViewContainer _cardThumbnailScrollViewContainer;

		[SerializeField]
		private UIGameButton _helpButton;

		[SerializeField]
		private ToggleGroup _shortcutFilterToggleGroup;

		[SerializeField]
		private GameObject _allianceTogglePrefab;

		[SerializeField]
		private GameObject _allianceAllTogglePrefab;
        [SerializeField]
        private global::UnityEngine.UI.Toggle _generationModeTabToggle;
        [SerializeField]
        private global::UnityEngine.UI.Toggle _possessionModeTabToggle;
        [SerializeField]
        private Text _dustNum;
        /// <summary>
        /// This duration and the delay below are used by both the show fade and the hide fade, so
        /// changing them also changes fade-out.
        /// </summary>
        [SerializeField]
        private float _fadeInDuration = 0.3f;
        [SerializeField]
		private float _fadeInDelay;

		private AllianceToggle _allianceToggle;

		private AllianceToggle _neutralToggle;

		private AllianceAllToggle _allToggle;

		private CanvasGroup _canvasGroup;

		/// <summary>
		/// Each fade is kept so the opposite call can kill it; Kill(false) drops a tween without
		/// completing it, so its OnComplete never runs.
		/// </summary>
		private Tweener _showTweener;

		private Tweener _hideTweener;

        /// <summary>
        /// Set only by Show(UserDeck, int); until that overload has run, the publish event passes
        /// null.
        /// </summary>
        private UserDeck _userDeck;
        private static readonly string _ALL_TOGGLE_TEXT_KEY = "DECK_SCENE_CARD_LIST_NARROWING_BUTTON_RADIO_ALL_ALLIANCE";

		private bool _visible;

		/// <summary>
		/// Alpha and raycast blocking follow the flag together, so a hidden panel also stops taking
		/// input; before Initialize finds the canvas group, only the flag changes.
		/// </summary>
		public bool Visible
		{
			get
			{
				return _visible;
			}
			set
			{
				_visible = value;
				if (_canvasGroup != null)
				{
					_canvasGroup.alpha = ((!_visible) ? 0f : 1f);
					_canvasGroup.blocksRaycasts = _visible;
				}
			}
		}

		/// <summary>
		/// Each event starts with an empty delegate, so it can be raised without a null check even
		/// when nobody has subscribed.
		/// </summary>
		public event Action onHelpButtonClicked = delegate
		{
		};

		public event Action<CardInfo> onCardPositiveFlicked = delegate
		{
		};

		public event Action<CardInfo> onCardNegativeFlicked = delegate
		{
		};

		public event Action<CardInfo> onCardClicked = delegate
		{
		};

		public event Action<List<uint>> onAllianceFilterChanged = delegate
		{
		};

        public event Action<UserDeck> onPublishDeckCodeButtonClicked = delegate
        {
        };
        public event Action onGenerateModeClicked = delegate
        {
        };
        public event Action onPossessionModeClicked = delegate
        {
        };

        public void Initialize()
		{
			_cardThumbnailScrollViewContainer.onPositiveFlicked += _OnCardPositiveFlicked;
			_cardThumbnailScrollViewContainer.onNegativeFlicked += _OnCardNegativeFlicked;
			_cardThumbnailScrollViewContainer.onClicked += _OnCardClicked;
			// All three filter toggles are spawned under the toggle group's transform and joined
			// to that group, and each one reports changes through _OnAllianceFilterChanged.
			Transform transform = _shortcutFilterToggleGroup.transform;
			_allianceToggle = CommonUITools.SpawnPrefab<AllianceToggle>(_allianceTogglePrefab, transform, true);
			_allianceToggle.Initialize(_shortcutFilterToggleGroup, _OnAllianceFilterChanged, 1f);
			_neutralToggle = CommonUITools.SpawnPrefab<AllianceToggle>(_allianceTogglePrefab, transform, true);
			_neutralToggle.Initialize(_shortcutFilterToggleGroup, _OnAllianceFilterChanged, 1f);
			_neutralToggle.UpdateView(7u);
			_allToggle = CommonUITools.SpawnPrefab<AllianceAllToggle>(_allianceAllTogglePrefab, transform, true);
			_allToggle.Initialize(_shortcutFilterToggleGroup, _OnAllianceFilterChanged);
			_allToggle.UpdateView(LocalizationManager.Instance.GetText(_ALL_TOGGLE_TEXT_KEY, new object[0]));
			_canvasGroup = GetComponent<CanvasGroup>();
			_cardThumbnailScrollViewContainer.Initialize();
		}

		public void Show(uint deckGuardianId, bool initModeTabToggle = true)
		{
            if (initModeTabToggle)
            {
                _possessionModeTabToggle.isOn = true;
                _possessionModeTabToggle.interactable = false;
                _generationModeTabToggle.isOn = false;
                _generationModeTabToggle.interactable = true;
            }
            CachedGameObject.SetActive(true);
			if (_hideTweener != null)
			{
				_hideTweener.Kill(false);
			}
			// The alpha tweens toward 1 at once, but Visible, and with it raycast blocking, is set
			// only when the fade completes.
			_showTweener = _canvasGroup.DOFade(1f, _fadeInDuration).SetDelay(_fadeInDelay).OnComplete(delegate
			{
				Visible = true;
			});
			_cardThumbnailScrollViewContainer.Show(deckGuardianId);
		}

		public void Show(UserDeck userDeck, int dustNum)
		{
            // Uses the default tab reset, so every deck show returns the tabs to possession mode.
            Show(userDeck.GuardianId);
            _userDeck = userDeck;
            UpdateDustNumView(dustNum);
            _allianceToggle.UpdateView(userDeck.AllianceId);
            _allianceToggle.SetIsOnSilently(false);
            _neutralToggle.SetIsOnSilently(false);
            _allToggle.SetIsOnSilently(true);
            List<CardInfo> cardInfoList = userDeck.CardInfoList;
			// The scroll view is shown twice: first from the guardian id inside Show(uint, bool),
			// then here with the deck's card list.
			_cardThumbnailScrollViewContainer.Show(cardInfoList, userDeck.GuardianId);
		}

		public void Hide(bool isDestroy = true, Action onAnimationEnd = null)
		{
			if (_showTweener != null)
			{
				_showTweener.Kill(false);
			}
			_hideTweener = _canvasGroup.DOFade(0f, _fadeInDuration).SetDelay(_fadeInDelay).OnComplete(delegate
			{
				// Deferred to the end of the fade; if a later Show kills this tween, the scroll
				// view is not hidden and onAnimationEnd is not called.
				_cardThumbnailScrollViewContainer.Hide(isDestroy);
				Visible = false;
				if (onAnimationEnd != null)
				{
					onAnimationEnd();
				}
			});
		}

        public void UpdateDustNumView(int dustPossessionNum)
        {
            // Groups thousands with the current culture's separator, e.g. 12345 becomes "12,345"
            // and 0 stays "0".
            _dustNum.text = dustPossessionNum.ToString("#,0");
        }

		public int GetCardNumByCardId(uint cardId)
		{
			return _cardThumbnailScrollViewContainer.GetCardNumByCardId(cardId);
		}

		public void AddCard(CardInfo cardInfo)
		{
			_cardThumbnailScrollViewContainer.AddCard(cardInfo);
		}

		public void RemoveCard(CardInfo cardInfo)
		{
			_cardThumbnailScrollViewContainer.RemoveCard(cardInfo);
		}

        public void OnGenerateModeClicked()
        {
            // This toggle state means generation mode is already selected, so a repeated click
            // returns without re-raising the event.
            if(_possessionModeTabToggle.interactable == true && _generationModeTabToggle.interactable == false)
            {
                return;
            }
            _possessionModeTabToggle.interactable = true;
            _generationModeTabToggle.interactable = false;
            _possessionModeTabToggle.isOn = false;
            _generationModeTabToggle.isOn = true;
            onGenerateModeClicked();
        }

        public void OnPossessionModeClicked()
        {
            // Mirrors the guard above: if possession mode is already selected, both toggles and
            // the event are left untouched.
            if (_possessionModeTabToggle.interactable == false && _generationModeTabToggle.interactable == true)
            {
                return;
            }
            _possessionModeTabToggle.interactable = false;
            _generationModeTabToggle.interactable = true;
            _possessionModeTabToggle.isOn = true;
            _generationModeTabToggle.isOn = false;
            onPossessionModeClicked();
        }

        public void OnHelpButtonClicked()
		{
			onHelpButtonClicked();
		}

		/// <summary>
		/// These private handlers only forward the scroll view's callbacks to this container's
		/// public events.
		/// </summary>
		private void _OnCardPositiveFlicked(CardInfo cardInfo)
		{
			onCardPositiveFlicked(cardInfo);
		}

		private void _OnCardNegativeFlicked(CardInfo cardInfo)
		{
			onCardNegativeFlicked(cardInfo);
		}

		private void _OnCardClicked(CardInfo cardInfo)
		{
			onCardClicked(cardInfo);
		}

		private void _OnAllianceFilterChanged(List<uint> allianceIdList)
		{
			onAllianceFilterChanged(allianceIdList);
		}

        public void OnPublishDeckCodeButtonClicked()
        {
            onPublishDeckCodeButtonClicked(_userDeck);
        }

	}
}
