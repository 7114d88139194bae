/*
 * Methods for animation events to call; each raises the matching C# event, which starts with an
 * empty handler so raising it with no subscribers does not throw.
 */
using System;
using UnityEngine;

namespace Mana.GameComponent.Common.UI
{
    /// <summary>
    /// アニメーションのイベントのハンドラー
    /// アニメーションのイベントに、このクラスのメソッドを登録する
    /// </summary>
    public class AnimationEventHandler : GameBehaviour
    {
        public event Action onAnimationStart = () => { };

        public event Action onAnimationEnd = () => { };

        #region Animation event
        public void OnAnimationStart()
        {
            onAnimationStart();
        }

        public void OnAnimationEnd()
        {
            onAnimationEnd();
        }
        #endregion
    }
}
