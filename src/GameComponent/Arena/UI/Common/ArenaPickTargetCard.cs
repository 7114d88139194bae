/*
 * Represents one card offered in an arena pick. It spawns a CardCommon view once, fills it from a
 * CardInfo, and turns UIFlick gestures, clicks and long presses into events carrying this
 * component. Initialize can be called again for another card: it reuses the spawned view, resets
 * the drag flag and re-subscribes the flick handlers. Banned cards have flicking disabled and
 * ignore long presses. A drag in progress blocks the start of a long press, and flicks and drag
 * starts play a sound before raising their events.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Common
{
    /// <summary>
    /// アリーナ 取捨選択カード
    /// </summary>
    public class ArenaPickTargetCard : GameBehaviour
    {
        /// <summary>
        /// アニメーション用トリガー名
        /// </summary>
        public enum AnimationTrigger
        {
            ShowNormal,
            ShowLegendary,
            Hide,
            Vanish
        }

        /// <summary>
        /// Prefab for the card view; it is spawned under _cardCommonTransform on the first
        /// Initialize only.
        /// </summary>
        [SerializeField]
        private GameObject _cardCommonPrefab;

        [SerializeField]
        private Transform _cardCommonTransform;

        [SerializeField]
        private AnimatorHandler _animatorHandler;

        [SerializeField]
        private UIGameButton _uiGameButton;

        /// <summary>
        /// The source of the flick and drag callbacks subscribed in Initialize.
        /// </summary>
        [SerializeField]
        private UIFlick _uiFlick;

        /// <summary>
        /// カード
        /// </summary>
        private CardCommon _cardCommon;

        /// <summary>
        /// カード情報
        /// </summary>
        private CardInfo _cardInfo;

        /// <summary>
        /// ドラッグされたか
        /// </summary>
        private bool _dragged;

        /// <summary>
        /// カード情報
        /// </summary>
        public CardInfo CardInfo { get { return _cardInfo; } }

        /// <summary>
        /// ボタンの有効／無効設定
        /// </summary>
        public bool Interactable
        {
            get { return _uiGameButton.interactable; }
            // This only toggles the button; the long-press guards check the component's enabled
            // flag instead.
            set { _uiGameButton.interactable = value; }
        }

        /// <summary>
        /// プラスにフリックした時のイベント
        /// </summary>
        public event Action<ArenaPickTargetCard> onPositiveFlicked = delegate { };

        /// <summary>
        /// マイナスにフリックした時のイベント
        /// </summary>
        public event Action<ArenaPickTargetCard> onNegativeFlicked = delegate { };

        /// <summary>
        /// カードをクリックした時のイベント
        /// </summary>
        public event Action<ArenaPickTargetCard> onCardClicked = delegate { };

        /// <summary>
        /// 長押しをした時のイベント
        /// </summary>
        public event Action<ArenaPickTargetCard> onBeginLongPress = delegate { };

        /// <summary>
        /// 指を離した時のイベント
        /// </summary>
        public event Action<ArenaPickTargetCard> onEndLongPress = delegate { };

        /// <summary>
        /// ドラッグが終わったタイミングのイベント
        /// </summary>
        public event Action<ArenaPickTargetCard> onEndDrag = delegate { };

        /// <summary>
        /// ドラッグが開始したタイミングのイベント
        /// </summary>
        public event Action<ArenaPickTargetCard> onBeginDrag = delegate { };

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="cardInfo">カード情報</param>
        public void Initialize(CardInfo cardInfo)
        {
            // Reuses the view from an earlier Initialize, so each component holds at most one
            // spawned card.
            if (_cardCommon == null)
            {
                _cardCommon = CommonUITools.SpawnPrefab<CardCommon>(_cardCommonPrefab, _cardCommonTransform);
            }
            _cardInfo = cardInfo;
            _cardCommon.SetCard(cardInfo, ResourceManager.TextureType.Card);
            // Clears a drag left over from the previous card, so it cannot block long presses on
            // the new one.
            _dragged = false;

            // A banned card cannot be flicked; a card that is not banned gets flicking turned back
            // on when the component is reused.
            _uiFlick.enabled = !_cardInfo.IsBanned();
            // Removing before adding leaves exactly one subscription per handler, however many
            // times Initialize runs; removing a handler that is not subscribed does nothing.
            _uiFlick.onPositiveFlicked -= _OnPositiveFlicked;
            _uiFlick.onNegativeFlicked -= _OnNegativeFlicked;
            _uiFlick.onBeginDrag -= _OnBeginDrag;
            _uiFlick.onEndDrag -= _OnEndDrag;
            _uiFlick.onPositiveFlicked += _OnPositiveFlicked;
            _uiFlick.onNegativeFlicked += _OnNegativeFlicked;
            _uiFlick.onBeginDrag += _OnBeginDrag;
            _uiFlick.onEndDrag += _OnEndDrag;
        }

        /// <summary>
        /// アニメーションの再生
        /// </summary>
        /// <param name="trigger">トリガー</param>
        /// <param name="onNext">次アニメーション再生開始時に呼ばれるアニメーションイベント</param>
        /// <param name="onAnimationEnd">最後のアニメーションが終了した時に呼ばれるアニメーションイベント</param>
        public void PlayAnimation(AnimationTrigger trigger, Action onNext = null, Action onAnimationEnd = null)
        {
            // The trigger's name is the string passed; onNext and onAnimationEnd go to
            // PlayWithNext unchanged.
            _animatorHandler.PlayWithNext(trigger.ToString(), onNext, onAnimationEnd);
        }

        #region イベント
        /// <summary>
        /// カードをクリックした時
        /// </summary>
        public void OnCardClicked()
        {
            onCardClicked(this);
        }

        /// <summary>
        /// 長押しした時
        /// </summary>
        public void OnBeginLongPress()
        {
            // The guards run in order: banned card, disabled component, then a drag in progress.
            // Any one of them suppresses the event.
            if (_cardInfo.IsBanned())
            {
                return;
            }

            // This checks the MonoBehaviour's enabled flag, not the button's Interactable.
            if (!enabled)
            {
                return;
            }

            if (_dragged)
            {
                return;
            }

            onBeginLongPress(this);
        }

        /// <summary>
        /// 長押しで指を離した時
        /// </summary>
        public void OnEndLongPress()
        {
            // Unlike the start, the end is not blocked by _dragged, so a card that is neither
            // banned nor disabled always reports the release.
            if (_cardInfo.IsBanned())
            {
                return;
            }

            if (!enabled)
            {
                return;
            }

            onEndLongPress(this);
        }

        /// <summary>
        /// プラスにフリックした時
        /// </summary>
        /// <param name="go">フリックされた対象のゲームオブジェクト</param>
        private void _OnPositiveFlicked(GameObject go)
        {
            // The sound plays before subscribers are notified.
            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_set-card_1");
            onPositiveFlicked(this);
        }

        /// <summary>
        /// マイナスにフリックした時
        /// </summary>
        /// <param name="go">フリックされた対象のゲームオブジェクト</param>
        private void _OnNegativeFlicked(GameObject go)
        {
            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_release_2");
            onNegativeFlicked(this);
        }

        /// <summary>
        /// フリック開始時
        /// </summary>
        /// <param name="go">フリックされた対象のゲームオブジェクト</param>
        private void _OnBeginDrag(GameObject go)
        {
            // The flag is set before onBeginDrag, so a long press reported during a drag is
            // ignored.
            _dragged = true;
            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_release_1");
            onBeginDrag(this);
        }

        /// <summary>
        /// フリック終了時
        /// </summary>
        /// <param name="go">フリックされた対象のゲームオブジェクト</param>
        private void _OnEndDrag(GameObject go)
        {
            // Clearing the flag lets the next long press through once the drag has ended.
            _dragged = false;
            onEndDrag(this);
        }
        #endregion イベント
    }
}
