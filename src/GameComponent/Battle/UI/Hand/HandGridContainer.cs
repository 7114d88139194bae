/*
 * Lays hand cards out as a fan centred on this container. Horizontal spacing shrinks so the spread
 * fits MaxHandCardAreaX, and each card is lowered and tilted by its whole-number distance from the
 * centre slot. Reposition resizes the container, gives each touchable or choosing card a slot,
 * sibling index and tween, and counts finished tweens to fire one completion callback. Long-press
 * events are only relayed to subscribers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Mana.Library;

namespace Mana.GameComponent.Battle.UI.Hand
{

    public class HandGridContainer : GameBehaviour
    {
        /// <summary>
        /// Layout tuning in local UI units and degrees: the widest gap between cards, the cap on
        /// the total spread, the tilt per step from centre and the drop per step from centre.
        /// </summary>
        public float MaxCardDistanceX = 150f;
        public float MaxHandCardAreaX = 440f;
        public float CardRotation = 3f;
        public float CardDistanceY = 5f;

        private bool _visible;
        /// <summary>
        /// Before Awake has cached the CanvasGroup, only the field is stored; afterwards hiding
        /// also stops the cards from taking raycasts.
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
                    _canvasGroup.alpha = _visible ? 1f : 0f;
                    _canvasGroup.blocksRaycasts = _visible;
                }
            }
        }
        /// <summary>
        /// Both events start with an empty handler, so the relay methods can raise them without a
        /// null check.
        /// </summary>
        public event Action onBeginLongPress = () => { };
        public event Action onEndLongPress = () => { };

        private CanvasGroup _canvasGroup;

        void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Positions use the full count even when cards are skipped, which leaves their slots
        /// empty. The callback fires once every repositioned card has finished, or at once when
        /// no card is repositioned.
        /// </summary>
        public void Reposition(List<HandCard> handCardList, float duration, Action callback = null)
        {
            int index = 0;
            int cardNum = handCardList.Count;
            int endNum = 0;
            // Counts the cards that the loop below will actually move, which is the number of
            // completions the callback waits for.
            int targetNum = handCardList.FindAll(c => c.TouchEnabled || c.IsChoosing).Count;

            // 手札エリアのサイズを
            RectTransform uiTransform = CachedTransform as RectTransform;
            // Width is 150 per card, capped at 440: two cards give 300, four or more give 440.
            uiTransform.sizeDelta = new Vector2(Mathf.Min(MaxCardDistanceX * cardNum, MaxHandCardAreaX), uiTransform.sizeDelta.y);

            foreach (var card in handCardList)
            {
                // カードにタッチ不可で、選択モード中でなければ手札並び替え対象外
                if (!card.TouchEnabled && !card.IsChoosing)
                {
                    continue;
                }
                Vector3 position = CalcPosition(index, cardNum);
                float rotation = _CalcRotation(index, cardNum);

                card.SetSiblingIndex(index);

                card.Reposition(position, rotation, duration,
                    () =>
                    {
                        // The counter is captured by each card's completion lambda, so the
                        // callback fires on the completion that brings the count up to targetNum.
                        endNum++;
                        if (endNum >= targetNum)
                        {
                            CallbackUtil.Run(callback);
                        }
                    });

                index++;
            }

            if (targetNum == 0)
            {
                CallbackUtil.Run(callback);
            }
        }

        /// <summary>
        /// Gap between card centres: 150 while the spread fits, otherwise the area split evenly;
        /// five cards need 150*4=600&gt;440, so the gap becomes floor(440/4)=110. With one card the
        /// product is zero, so no division by zero occurs.
        /// </summary>
        private float _GetCardDistance(int cardNum)
        {
            // 1枚の重なりがなくなる幅
            float distance = MaxCardDistanceX;

            // 重なりの大きさを確認
            if (distance * (cardNum - 1) > MaxHandCardAreaX)
            {
                distance = Mathf.FloorToInt(MaxHandCardAreaX / (cardNum - 1));
            }

            return distance;
        }

        /// <summary>
        /// 指定されたindexの位置を計算する
        /// </summary>
        public Vector2 CalcPosition(int index, int cardNum)
        {
            float distance = _GetCardDistance(cardNum);
            // Centres the row on zero: five cards 110 apart land at -220, -110, 0, 110, 220.
            float x = index * distance - ((cardNum - 1) * distance) / 2f;
            // Each whole step from centre lowers the card by CardDistanceY, so with defaults the
            // outer cards of five sit 10 units below the middle one.
            float y = Mathf.Abs(_GetCenterBaseDiff(index, cardNum)) * -CardDistanceY;

            return new Vector2(x, y);
        }

        /// <summary>
        /// 回転方向を決める基準
        /// </summary>
        private int _GetCenterBaseDiff(int index, int cardNum)
        {
            // カード枚数
            float num = cardNum - 1;

            // 中心
            float center = num / 2f;

            // The cast truncates toward zero: with four cards the centre is 1.5, so indices 0..3
            // give -1, 0, 0, 1 and the two middle cards share the centre row.
            int diff = (int)(index - center);

            return diff;
        }

        private float _CalcRotation(int index, int cardNum)
        {
            // Negated so cards left of centre tilt by +3 degrees and cards right of centre by -3,
            // fanning outward.
            return _GetCenterBaseDiff(index, cardNum) * -CardRotation;
        }

        public void OnBeginLongPress()
        {
            onBeginLongPress();
        }

        public void OnEndLongPress()
        {
            onEndLongPress();
        }
    }
}
