/*
 * Forwards a private OnLongTap call to subscribers of the onLongTap event.
 */
using UnityEngine;
using System;

namespace Mana.GameComponent.Common
{
    /// <summary>
    /// LongTap時の処理を移譲するコンポーネント
    /// </summary>
    public class UILongTapDelegater : MonoBehaviour
    {
        /// <summary>
        /// LongTap時のCallback
        /// </summary>
        public event Action onLongTap;

        private void OnLongTap()
        {
            onLongTap();
        }
    }
}
