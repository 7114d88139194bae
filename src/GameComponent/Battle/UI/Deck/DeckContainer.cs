/*
 * Shows the pre-battle deck. It plays a ShowCard animation, displays one remaining-count sprite
 * picked from a fixed set of thresholds, and passes long-press begin and end calls out as events.
 * The AnimatorHandler is fetched in Awake, and RequireComponent keeps it and an Event.LongPress on
 * the same object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Event = Mana.GameComponent.Common.Event;
using Mana.Library.Animation;

namespace Mana.GameComponent.Battle.UI.Deck
{
    /// <summary>
    /// プレバトルのデッキ
    /// </summary>
    [RequireComponent(typeof(Event.LongPress))]
    [RequireComponent(typeof(AnimatorHandler))]
    public class DeckContainer : GameBehaviour
    {
        /// <summary>
        /// アニメーションのトリガー
        /// </summary>
        private enum _Trigger
        {
            ShowCard,
        }

        /// <summary>
        /// デッキの残り枚数の数値
        /// </summary>
        private static readonly uint[] _REMAIN_CARD_NUMS = new uint[] { 15, 4, 3, 2, 1, 0 };

        /// <summary>
        /// デッキのカード枚数スプライトのリスト
        /// </summary>
        [SerializeField]
        List<GameObject> _deckRemainCardNumSpriteList = new List<GameObject>();

        /// <summary>
        /// アニメーションハンドラ
        /// </summary>
        AnimatorHandler _animatorHandler;

        void Awake()
        {
            _animatorHandler = GetComponent<AnimatorHandler>();
        }

        /// <summary>
        /// 入力受付開始時演出を行う。
        /// </summary>
        public void ShowCard()
        {
            _animatorHandler.Play(_Trigger.ShowCard.ToString(), false);
        }

        /// <summary>
        /// カード枚数スプライト
        /// </summary>
        /// <param name="remainNum"></param>
        public void SetRemainCardNum(int remainNum)
        {
            // All sprites are turned off first, so only the matched one stays visible.
            _deckRemainCardNumSpriteList.ForEach((sprite) =>
            {
                sprite.SetActive(false);
            });

            // Picks the first threshold not above remainNum and returns after enabling its sprite.
            // 20 or 15 shows index 0, 7 shows index 1 (threshold 4), and 0 shows index 5. A
            // negative count matches nothing and leaves every sprite hidden.
            for (int i = 0; i < _REMAIN_CARD_NUMS.Length; i++)
            {
                if (_REMAIN_CARD_NUMS[i] <= remainNum)
                {
                    _deckRemainCardNumSpriteList[i].SetActive(true);
                    return;
                }
            }
        }

        /// <summary>
        /// Empty default delegates let OnBeginLongPress and OnEndLongPress invoke the events with
        /// no subscribers.
        /// </summary>
        public event Action onBeginLongPress = delegate () { };
        public event Action onEndLongPress = delegate () { };

        /// <summary>
        /// 長押しが始まった時に呼ばれる
        /// </summary>
        public void OnBeginLongPress()
        {
            onBeginLongPress.Invoke();
        }

        /// <summary>
        /// 長押しを終わった時
        /// </summary>
        public void OnEndLongPress()
        {
            onEndLongPress.Invoke();
        }

        public void Show()
        {
            CachedGameObject.SetActive(true);
        }

        public void Hide()
        {
            CachedGameObject.SetActive(false);
        }
    }
}
