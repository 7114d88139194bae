/*
 * Spawns the three offered arena pick cards, one under each parent transform and each with a
 * hidden swipe arrow, and turns their gestures into pick and click events. Open fills the card
 * list and the arrow list in the same loop, so index i in one matches index i in the other, and
 * the show and hide navigation handlers depend on that pairing. A card accepts no input until its
 * entrance animation ends, and all cards are locked while one is dragged. A positive flick hides
 * the flicked card, vanishes the rest and raises onCardPicked. Close destroys what Open spawned,
 * and Reload runs Close and then Open.
 */
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Common.UI;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Card;
using static Mana.Model.Config.Card;
using Mana.Model.PlayerData;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mana.GameComponent.Arena.UI.CardPick
{
    public class ArenaCardAppearanceContainer : GameBehaviour
    {
        [SerializeField]
        private ScreenAnimatorHandler _screenAnimatorHandler;
        [SerializeField]
        private List<Transform> _pickTargetCardParentTransformList;
        [SerializeField]
        private GameObject _arenaPickCardTargetCardPrefab;
        [SerializeField]
        private GameObject _swipeNavigationArrowPrefab;

        private List<ArenaPickTargetCard> _arenaPickCardTargetList;
        private List<GameObject> _swipeNavigationArrowList;

        /// <summary>
        /// Set when a card is flicked and cleared only by Open, so _OnEndDrag cannot unlock the
        /// cards after a pick.
        /// </summary>
        private bool _positiveFlicked;

        /// <summary>
        /// Both events start with a no-op handler, so they can be raised without a null check.
        /// </summary>
        public event Action<CardInfo> onCardPicked = (_) => { };
        public event Action<CardInfo> onCardClicked = (_) => { };

        public void Open(UserArenaPickCardModel userArenaPickCardModel, Action onAnimationEnd = null)
        {
            _positiveFlicked = false;

            _arenaPickCardTargetList = new List<ArenaPickTargetCard>();
            _swipeNavigationArrowList = new List<GameObject>();
            // The model always gives three ids, and the loop uses the same index i into
            // _pickTargetCardParentTransformList, so that list needs at least three entries.
            var cardList = new List<CardInfo>{CardInfo.Create(userArenaPickCardModel.CardId1),CardInfo.Create(userArenaPickCardModel.CardId2),CardInfo.Create(userArenaPickCardModel.CardId3), };
            for (int i = 0; i < cardList.Count; i++)
            {
                var arenaPickCardTarget = CommonUITools.SpawnPrefab<ArenaPickTargetCard>(_arenaPickCardTargetCardPrefab, _pickTargetCardParentTransformList[i], true);
                var card = cardList[i];

                arenaPickCardTarget.Initialize(card);
                arenaPickCardTarget.onPositiveFlicked += _OnCardPositiveFlicked;
                arenaPickCardTarget.onCardClicked += _OnCardClicked;
                arenaPickCardTarget.onBeginDrag += _OnBeginDrag;
                arenaPickCardTarget.onEndDrag += _OnEndDrag;
                arenaPickCardTarget.onBeginLongPress += _ShowNavigation;
                arenaPickCardTarget.onEndLongPress += _HideNavigation;

                arenaPickCardTarget.CachedGameObject.SetActive(true);
                // Input stays off until the entrance animation's callback turns it back on. The
                // variable is declared inside the loop, so each callback captures its own card.
                arenaPickCardTarget.Interactable = false;
                var onAnimationFinished = new Action(() =>
                {
                    arenaPickCardTarget.Interactable = true;
                });
                // Legendary cards use their own entrance trigger, and every other rarity uses
                // ShowNormal.
                if (card.Rarity == Rarity.LEGENDARY)
                {
                    arenaPickCardTarget.PlayAnimation(ArenaPickTargetCard.AnimationTrigger.ShowLegendary, onAnimationFinished);
                }
                else
                {
                    arenaPickCardTarget.PlayAnimation(ArenaPickTargetCard.AnimationTrigger.ShowNormal, onAnimationFinished);
                }

                _arenaPickCardTargetList.Add(arenaPickCardTarget);

                // The arrow goes under the same parent as card i and is added in the same pass,
                // which keeps it at the same index as its card.
                var swipeNavigationArrow = CommonUITools.SpawnPrefab(_swipeNavigationArrowPrefab, _pickTargetCardParentTransformList[i]);
                swipeNavigationArrow.SetActive(false);
                _swipeNavigationArrowList.Add(swipeNavigationArrow);
            }

            CachedGameObject.SetActive(true);
            _screenAnimatorHandler.PlayFadeInAnimation(null, onAnimationEnd);
        }

        public void Close(Action onAnimationEnd = null)
        {
            // The cards and their swipe arrows are destroyed.
            _arenaPickCardTargetList.ForEach(arenaPickCardTarget =>
            {
                Destroy(arenaPickCardTarget.CachedGameObject);
            });
            _swipeNavigationArrowList.ForEach(swipeNavigationArrow =>
            {
                Destroy(swipeNavigationArrow);
            });
            // The callback runs right after Destroy is called, and Unity defers the actual
            // destruction to the end of the frame. When Reload calls Open from here, the new cards
            // are spawned while the old ones still exist for that frame.
            CallbackUtil.Run(onAnimationEnd);
        }

        public void Reload(UserArenaPickCardModel userArenaPickCardModel)
        {
            Close(()=>
            {
                Open(userArenaPickCardModel);
            });
        }

        /// <summary>
        /// Hide and Show only toggle the GameObject and run the callback at once, while the spawned
        /// cards, arrows and flick flag are kept.
        /// </summary>
        public void Hide(Action onAnimationEnd = null)
        {
            CachedGameObject.SetActive(false);
            CallbackUtil.Run(onAnimationEnd);
        }

        public void Show(Action onAnimationEnd = null)
        {
            CachedGameObject.SetActive(true);
            CallbackUtil.Run(onAnimationEnd);
        }

        private void _OnCardPositiveFlicked(ArenaPickTargetCard arenaPickTargetCard)
        {
            // The flag is set before anything else, so the end-drag that follows this flick leaves
            // every card locked.
            _positiveFlicked = true;
            arenaPickTargetCard.Interactable = false;
            arenaPickTargetCard.PlayAnimation(ArenaPickTargetCard.AnimationTrigger.Hide);
            // Every card except the flicked one is locked and plays Vanish, and the picked card is
            // reported last.
            _arenaPickCardTargetList.Where(target => target != arenaPickTargetCard).ToList().ForEach(target =>
            {
                target.Interactable = false;
                target.PlayAnimation(ArenaPickTargetCard.AnimationTrigger.Vanish);

            });
            onCardPicked(arenaPickTargetCard.CardInfo);
        }

        private void _OnCardClicked(ArenaPickTargetCard arenaPickTargetCard)
        {
            onCardClicked(arenaPickTargetCard.CardInfo);
        }

        private void _OnBeginDrag(ArenaPickTargetCard arenaPickTargetCard)
        {
            // Locking all cards during a drag stops a second card from being dragged or clicked at
            // the same time. The dragged card's arrow is also hidden.
            _arenaPickCardTargetList.ToList().ForEach(target =>
            {
                target.Interactable = false;
            });
            _HideNavigation(arenaPickTargetCard);
        }

        private void _OnEndDrag(ArenaPickTargetCard arenaPickTargetCard)
        {
            if (_positiveFlicked)
            {
                return;
            }
            // Cards are unlocked only when the drag ended without a pick.
            _arenaPickCardTargetList.ToList().ForEach(target =>
            {
                target.Interactable = true;
            });
        }

        private void _ShowNavigation(ArenaPickTargetCard arenaPickTargetCard)
        {
            // The card is matched by reference, so a card not in the list gives -1 and no arrow
            // changes.
            var index = _arenaPickCardTargetList.FindIndex(target => target == arenaPickTargetCard);
            if (index < 0)
            {
                return;
            }
            _swipeNavigationArrowList[index].SetActive(true);
        }

        private void _HideNavigation(ArenaPickTargetCard arenaPickTargetCard)
        {
            var index = _arenaPickCardTargetList.FindIndex(target => target == arenaPickTargetCard);
            if (index < 0)
            {
                return;
            }
            _swipeNavigationArrowList[index].SetActive(false);
        }
    }
}
