/*
 * Draws win and lose markers by spawning a prefab into the next free slot of a fixed list of
 * parent transforms. Show clears all markers and rebuilds them in the StandBy animation.
 * AddWinPoint and AddLosePoint append one marker at a time, optionally with the PointGet
 * animation.
 */
using Mana.GameComponent.Common.UI;
using Mana.Library;
using Mana.Library.Animation;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mana.GameComponent.Arena.UI.Landing
{
    public class ArenaPointContainer : GameBehaviour
    {
        #region Definition

        /// <summary>
        /// Member names are passed to the marker's animator as animation names through ToString, so
        /// renaming a member changes which animation plays.
        /// </summary>
        public enum AnimationTrigger
        {
            StandBy,
            PointGet
        }

        #endregion


        #region Attribute

        [SerializeField]
        private GameObject _winPointPrefab;

        [SerializeField]
        private GameObject _losePointPrefab;

        [SerializeField]
        private List<Transform> _winPointParentTransformList = new List<Transform>();

        [SerializeField]
        private List<Transform> _losePointParentTransformList = new List<Transform>();

        private List<GameObject> _winPointList = new List<GameObject>();
        private List<GameObject> _losePointList = new List<GameObject>();

        #endregion


        #region Public Method

        public void Show(int winCount, int loseCount)
        {
            _Reset();

            for (var i = 0; i < winCount;  i++)
            {
                AddWinPoint();
            }
            for (var i = 0; i < loseCount; i++)
            {
                AddLosePoint();
            }
        }

        public void AddWinPoint(AnimationTrigger animationTrigger = AnimationTrigger.StandBy, Action onAnimationEnd = null)
        {
            // The current count picks the slot: with two win markers shown, the third goes under
            // parent index 2. At most as many markers fit as there are parent transforms.
            var parent = _winPointParentTransformList[_winPointList.Count];
            var animatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(_winPointPrefab, parent);

            _winPointList.Add(animatorHandler.CachedGameObject);

            animatorHandler.Play(animationTrigger.ToString(), onAnimationEnd);
        }

        public void AddLosePoint(AnimationTrigger animationTrigger = AnimationTrigger.StandBy, Action onAnimationEnd = null)
        {
            var parent = _losePointParentTransformList[_losePointList.Count];
            var animatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(_losePointPrefab, parent);

            _losePointList.Add(animatorHandler.CachedGameObject);

            animatorHandler.Play(animationTrigger.ToString(), onAnimationEnd);
        }

        #endregion


        #region Private Method

        private void _Reset()
        {
            // Markers are destroyed from a copy of each list, and the lists are then cleared so
            // the next marker goes back to slot 0.
            _winPointList.ToList().ForEach(obj => Destroy(obj));
            _losePointList.ToList().ForEach(obj => Destroy(obj));

            _winPointList.Clear();
            _losePointList.Clear();
        }

        #endregion
    }
}
