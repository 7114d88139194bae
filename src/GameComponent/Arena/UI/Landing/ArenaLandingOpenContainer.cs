/*
 * Panel shown while a challenge is entered. Open draws the win and lose points as they stood
 * before the latest result, and PlayPointEffect then animates the new point. Battle start and deck
 * detail clicks are passed on as events.
 */
using Mana.GameComponent.Common.UI;
using Mana.Library;
using Mana.Model.Arena;
using System;
using UnityEngine;

namespace Mana.GameComponent.Arena.UI.Landing
{
    public class ArenaLandingOpenContainer : GameBehaviour
    {
        # region Attribute

        [SerializeField]
        private ArenaPointContainer _arenaPointContainer;

        #endregion


        #region Property

        public event Action onBattleStartButtonClicked = () => {};
        public event Action onDeckDetailButtonClicked = () => {};

        #endregion


        #region Public Method

        public void Open(ArenaPointTransition arenaPointTransition)
        {
            _arenaPointContainer.Show(arenaPointTransition.beforeWinCount, arenaPointTransition.beforeLoseCount);

            CachedGameObject.SetActive(true);
        }

        public void PlayPointEffect(ArenaPointTransition arenaPointTransition, Action onAnimationEnd = null)
        {
            // Only one point is added whatever the size of the difference, and a win is checked
            // before a loss. With neither, the callback runs at once so that a waiting sequence
            // continues.
            if (arenaPointTransition.WinCountDifference > 0)
            {
                _arenaPointContainer.AddWinPoint(ArenaPointContainer.AnimationTrigger.PointGet, onAnimationEnd);
            }
            else if (arenaPointTransition.LoseCountDifference > 0)
            {
                _arenaPointContainer.AddLosePoint(ArenaPointContainer.AnimationTrigger.PointGet, onAnimationEnd);
            }
            else
            {
                CallbackUtil.Run(onAnimationEnd);
            }
        }

        public void Close(Action onAnimationEnd = null)
        {
            // There is no closing animation; the panel is hidden and the callback runs at once.
            CachedGameObject.SetActive(false);

            CallbackUtil.Run(onAnimationEnd);
        }

        public void OnBattleStartButtonClicked()
        {
            onBattleStartButtonClicked();
        }

        public void OnDeckDetailButtonClicked()
        {
            onDeckDetailButtonClicked();
        }

        #endregion
    }
}
