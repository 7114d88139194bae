/*
 * Base for the story title areas. Awake caches the required AnimatorHandler, and Initialize
 * records the starting local position that subclasses return to when shown. SyncHeader, Show and
 * Hide are left to each variant.
 */
using System;
using UnityEngine;
using Mana.Library.Animation;
using Mana.Model.Story;
namespace Mana.GameComponent.Story.UI.Common
{
    [RequireComponent(typeof(AnimatorHandler))]
    public abstract class Eyecatch : GameBehaviour
    {
        protected enum _Trigger
        {
            In,     // 登場
            Out,    // 退場
        }

        protected AnimatorHandler _animatorHandler;
        protected Vector3 _originalLocalPosition;  // 元のローカル座標

        /// <summary>
        /// Set only by subclasses; the normal-stage variant stores the ID of the world it last
        /// synced.
        /// </summary>
        public uint CurrentWorldId { protected set; get; }  // 直近表示したワールドのID

        void Awake()
        {
            // RequireComponent makes the handler present on this object, so this lookup finds it.
            _animatorHandler = GetComponent<AnimatorHandler>();
        }

        // 初期化
        public void Initialize()
        {
            // 初期位置を控える
            _originalLocalPosition = CachedTransform.localPosition;
        }

        // ヘッダーを章情報と同期する
        public abstract void SyncHeader(StoryEpisode storyEpisode, StoryWorld storyWorld);

        // 指定位置に設定
        public void SetInitPosition(Vector3 position)
        {
            CachedTransform.position = position;
        }

        // 表示
        public abstract void Show(bool isAnimation, Action callback);

        // 非表示
        public abstract void Hide(Vector3 backPosition, Action callback);
    }
}
