/*
 * Shows and hides full-screen "connecting" overlay prefabs, one instance per OverlayType, using
 * reference counting so that callers who overlap share one visible overlay. Show looks up or
 * builds the holder through GetHolder, which loads the prefab from Resources again whenever the
 * held object has been destroyed. The holder then raises a touch guard and activates the object
 * only on its first reference. Each Show returns an IDisposable whose disposal runs Hide, and Hide
 * can also be called directly. When the count returns to zero, the guard is cleared and the object
 * is deactivated.
 */
namespace Mana.Framework.UI
{
    using System;
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;

    using Object = UnityEngine.Object;

    public class ConnectingOverlayManager : GameComponent.GameSingleton<ConnectingOverlayManager>
    {
        /// <summary>
        /// Per-type state: the overlay instance plus the number of outstanding Show calls that keep
        /// it visible.
        /// </summary>
        private class OverlayHolder
        {
            /// <summary>
            /// A single static key used by every holder, whichever overlay type it serves.
            /// </summary>
            private static string _TOUCH_GUARD_KEY = "ConnectingOverlay";

            #region プロパティ

            public UnityEngine.GameObject gameObject { get; set; }

            public int ReferenceCount { get; set; }

            #endregion

            #region パブリックメソッド

            public IDisposable Show()
            {
                const int FirstReference = 0;

                // Only the 0 to 1 transition guards touches and activates the object. For example,
                // two Show calls in a row guard once, and the second only raises the count to 2.
                if (ReferenceCount == FirstReference)
                {
                    Framework.GameComponent.GameSingleton<Mana.GameComponent.Common.UI.TouchGuard.TouchGuardManager>.Instance.Guard(_TOUCH_GUARD_KEY);
                    gameObject.SetActive(true);
                }

                ReferenceCount += 1;

                // Disposing the returned handle runs Hide, so a caller can tie the overlay to a
                // using block or a subscription's lifetime.
                return Disposable.Create(Hide);
            }

            public void Hide()
            {
                const int LastReference = 0;

                ReferenceCount -= 1;
                // The count is clamped, so a Hide with no matching Show leaves it at 0. That call
                // still enters the release branch below, clearing the guard and deactivating the
                // object again.
                ReferenceCount = Math.Max(ReferenceCount, 0);

                // The null check skips only deactivating a destroyed object; the touch guard is
                // always cleared.
                if (ReferenceCount == LastReference)
                {
                    Framework.GameComponent.GameSingleton<Mana.GameComponent.Common.UI.TouchGuard.TouchGuardManager>.Instance.Clear(_TOUCH_GUARD_KEY);
                    if (gameObject != null)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }

            #endregion
        }

        public enum OverlayType
        {
            Connecting,
            ConnectingWithoutBackground,
        }

        #region 変数

        private int _referenceCount;

        /// <summary>
        /// Resources paths per overlay type. GetHolder indexes this directly, so a type missing
        /// here throws KeyNotFoundException.
        /// </summary>
        private Dictionary<OverlayType, string> _resourceDict = new Dictionary<OverlayType, string>{
            { OverlayType.Connecting, "Prefabs/Common/ConnectingOverlay" },
            { OverlayType.ConnectingWithoutBackground, "Prefabs/Common/ConnectingOverlayWithoutBackground" },
        };

        private CompositeDisposable _disposable = new CompositeDisposable();

        private Dictionary<OverlayType, OverlayHolder> _holderDict = new Dictionary<OverlayType, OverlayHolder>();

        #endregion

        #region パブリックメソッド

        protected override void OnCreated()
        {
            base.OnCreated();
        }

        protected override void OnDisposed()
        {
            base.OnDisposed();

            _disposable.Dispose();
        }

        public IDisposable Show(OverlayType type)
        {
            // The holder is created or re-instantiated before Show, so Show always has an object
            // to activate.
            OverlayHolder holder = GetHolder(type);
            return holder.Show();
        }

        /// <summary>
        /// Use either this or disposal of the handle returned by Show, not both, because each one
        /// lowers the count by one.
        /// </summary>
        public void Hide(OverlayType type)
        {
            OverlayHolder holder = GetHolder(type);
            holder.Hide();
        }

        #endregion

        #region プライベートメソッド

        private OverlayHolder GetHolder(OverlayType overlayType)
        {
            OverlayHolder holder;
            // The first request for a type creates its holder with a count of 0, so the next Show
            // counts as the first reference.
            if (_holderDict.TryGetValue(overlayType, out holder) == false)
            {
                holder = new OverlayHolder(){
                    ReferenceCount = 0,
                };
                _holderDict[overlayType] = holder;
            }

            // オブジェクトが削除されてたら再度作り直し
            if (holder.gameObject == null)
            {
                // The new instance is placed at the scene root, and the holder keeps its existing
                // ReferenceCount.
                string path = _resourceDict[overlayType];
                GameObject gameObjcet = Object.Instantiate(Resources.Load<GameObject>(path));
                holder.gameObject = gameObjcet;
            }

            return holder;
        }

        #endregion
    }
}
