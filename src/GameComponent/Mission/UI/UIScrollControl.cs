/*
 * Scrolls a list container to a given item index by moving its anchoredPosition, either in one
 * jump or eased over several frames. The per-item size comes either from SetContentSize or from
 * UpdateContents, which waits a frame and then divides the container size by its child count along
 * the scroll axis. Both scroll methods multiply that size by the index, so the size must be known
 * before they are called. SetContentsScroll reports through _updated whether the measured size is
 * ready.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Mission.UI
{
    [RequireComponent(typeof(ScrollRect))]
    public class UIScrollControl : GameBehaviour
    {
        [SerializeField]
        private RectTransform _listContainer;
        [SerializeField]
        private bool _vertical = true;

        /// <summary>
        /// The per-frame step, in the container's anchored units, below which easing stops and
        /// snaps to the target.
        /// </summary>
        private static readonly float _MIN_DIFF = 10.0F;

        private Vector2 _contentSize;
        private bool _updated = false;
        private bool _isLock = false;

        private ScrollRect _scrollRect;
        /// <summary>
        /// Fetched once and cached. RequireComponent keeps a ScrollRect on this object.
        /// </summary>
        private ScrollRect _ScrollRect
        {
            get
            {
                if (_scrollRect == null)
                {
                    _scrollRect = GetComponent<ScrollRect>();
                }
                return _scrollRect;
            }
        }

        /// <summary>
        /// 中身の大きさを設定する
        /// </summary>
        public void SetContentSize(Vector2 size)
        {
            _contentSize = size;
        }

        /// <summary>
        /// 1フレームかけてコンテンツデータをセットする
        /// </summary>
        public void UpdateContents()
        {
            StartCoroutine("_UpdateContents");
        }

        private IEnumerator _UpdateContents()
        {
            _updated = false;
            // Measures only after one frame, and _updated stays false until then.
            yield return null;
            int contentCount = GetContentsCount();
            // The container is split evenly by child count along the scroll axis. For example, a
            // vertical container 600 high with 4 children gives items as wide as the container and
            // 150 high.
            float width = _vertical ? _listContainer.sizeDelta.x : _listContainer.sizeDelta.x / contentCount;
            float height = _vertical ? _listContainer.sizeDelta.y / contentCount : _listContainer.sizeDelta.y;
            _contentSize = new Vector2(width, height);
            _updated = true;
        }

        /// <summary>
        /// 中身の数の取得する
        /// </summary>
        public int GetContentsCount()
        {
            return _listContainer.childCount;
        }

        /// <summary>
        /// 中身の大きさを取得する
        /// </summary>
        public Vector2 GetContentsSize()
        {
            return _contentSize;
        }

        /// <summary>
        /// 中身のスクロールの有無を設定する
        /// </summary>
        /// <param name="isLock">スクロールはロックされているかどうか</param>
        public void SetScrollLock(bool isLock)
        {
            // Disabling the ScrollRect stops user dragging, but this class can still set
            // anchoredPosition.
            _ScrollRect.enabled = !isLock;
        }

        /// <summary>
        /// 中身の順番を強制で更新（更新が完了していない時にリストコンテンツを参照するとエラーが発生するため、使用に注意）
        /// </summary>
        /// <returns>リストコンテンツ参照可能かどうか</returns>
        public bool SetContentsScroll(int contentIndex)
        {
            Vector3 targetPosition;
            if (_vertical)
            {
                // For example, index 2 with items 150 high puts the container at y = 300.
                targetPosition = new Vector3(0f, _contentSize.y * contentIndex);
            }
            else
            {
                targetPosition = new Vector3(_contentSize.x * contentIndex, 0f);
            }
            _listContainer.anchoredPosition = targetPosition;
            // The position is set even when this returns false. The flag only tells the caller
            // whether _contentSize came from a finished measurement.
            return _updated;
        }

        /// <summary>
        /// 指定の中身の部分に移動する
        /// </summary>
        /// <param name="contentIndex">移動したいリストコンテンツの順番</param>
        /// <param name="onFinish">終了時コールバック(null禁止)</param>
        public void MoveContentsScroll(int contentIndex)
        {
            MoveContentsScroll(contentIndex, () => { });
        }

        public void MoveContentsScroll(int contentIndex, System.Action onFinish)
        {
            StartCoroutine(_UpdateScroll(contentIndex, onFinish));
        }

        private IEnumerator _UpdateScroll(int contentIndex, System.Action onFinish)
        {
            Vector2 targetPosition;
            if (_vertical)
            {
                targetPosition = new Vector2(0f, _contentSize.y * contentIndex);
            }
            else
            {
                targetPosition = new Vector2(_contentSize.x * contentIndex, 0f);
            }
            while (true)
            {
                // Moves half the remaining distance each frame. From 0 to 300 the steps are 150,
                // 75, 37.5, 18.75 and then 9.375, which is under _MIN_DIFF, so the loop ends after
                // five frames.
                Vector2 diff = (targetPosition - _listContainer.anchoredPosition) / 2;
                _listContainer.anchoredPosition += diff;
                yield return null;
                if (diff.magnitude < _MIN_DIFF)
                {
                    break;
                }
            }
            // Snaps across the leftover distance, then waits one frame before calling onFinish.
            _listContainer.anchoredPosition = targetPosition;
            yield return null;
            // Tolerates null, though the one-argument overload always passes an empty action.
            onFinish?.Invoke();
        }
    }
}
