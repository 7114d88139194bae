/*
 * Keeps only three pages of a UIScrollSnap populated: the current page and its two neighbours.
 * When a page move starts, _OnPageMoveStart returns the children of the page left behind to a
 * shared ObjectPool and registers one fill coroutine for each empty page in the new window.
 * _SerialStartCoroutine then runs those fills one at a time, a frame later, with the current page
 * first. The actual filling is delegated to onUpdatePage, which receives the page transform, the
 * page index and the pool. Initialize must run first, because it creates the pool and subscribes
 * to page moves.
 */
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.UGUICustom;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mana.GameComponent.Deck.UI.Common
{
    [RequireComponent(typeof(UIScrollSnap))]
    public class TriadicScrollSnap : GameBehaviour
    {
        /// <summary>
        /// Window size: the previous, current and next page.
        /// </summary>
        private static readonly int _TRIADIC_PAGE_NUM = 3;

        #region Serialize Field
        [SerializeField]
        protected UIScrollSnap _scrollSnap;
        #endregion

        #region Private Field
        private ObjectPool _objectPool;
        /// <summary>
        /// The page index _OnPageMoveStart last saw. It is the centre of the window that gets
        /// released.
        /// </summary>
        private int _lastViewdPageIndex;
        /// <summary>
        /// Set by InitializePages so the next _OnPageMoveStart runs even when the index has not
        /// changed.
        /// </summary>
        private bool _forceUpdatePage;
        /// <summary>
        /// One pending fill enumerator per page index. _RegisterCoroutine replaces an entry, and
        /// stopping with unregister removes it.
        /// </summary>
        private Dictionary<int, IEnumerator> _pageIndexToCoroutineMap = new Dictionary<int, IEnumerator>();
        /// <summary>
        /// Only one serial runner exists at a time; each page move stops the previous runner.
        /// </summary>
        private Coroutine _serialCoroutine;
        #endregion

        #region Event Field
        /// <summary>
        /// Handlers return the fill enumerator. With several subscribers, the delegate invocation
        /// yields only the last handler's result.
        /// </summary>
        public event Func<Transform, int, ObjectPool, IEnumerator> onUpdatePage;
        #endregion

        #region Property
        public UIScrollSnap UIScrollSnap
        {
            get { return _scrollSnap; }
        }

        public int CurrentPageIndex
        {
            get { return _scrollSnap.CurrentPage(); }
        }
        #endregion

        public virtual void Initialize(int chunkSize, GameObject prefab)
        {
            _scrollSnap.Initialize();
            _scrollSnap.onPageMoveStartCallback += _OnPageMoveStart;

            // The pool is sized for three full pages; for example, chunkSize 20 gives 60 objects.
            _objectPool = new ObjectPool(prefab, chunkSize * TriadicScrollSnap._TRIADIC_PAGE_NUM);
            _objectPool.Initialize();
        }

        public void InitializePages(int pageIndex = 0)
        {
            _scrollSnap.InitializePages();
            _lastViewdPageIndex = pageIndex;
            // With no pages nothing is forced or moved, although _lastViewdPageIndex still takes
            // the given index.
            if (_scrollSnap.TotalPage == 0)
            {
                return;
            }

            _forceUpdatePage = true;
            _scrollSnap.GotoPageByIndex(pageIndex, true);
        }

        public void ReleaseAll<T>()
            where T : GameBehaviour
        {
            // Keys are copied to an array because _StopCoroutineByPageIndex removes entries during
            // the loop.
            foreach (int pageIndex in _pageIndexToCoroutineMap.Keys.ToArray())
            {
                _StopCoroutineByPageIndex(pageIndex);
            }

            // Releases every T, including inactive ones, under the three pages around the last
            // viewed page; null edge slots are skipped.
            List<Transform> pageTransformList = _GetPageContainerTransformList(_lastViewdPageIndex);
            pageTransformList.Where(page => page != null).ToList().ForEach(page =>
            {
                foreach (T component in page.GetComponentsInChildren<T>(true).ToArray())
                {
                    _objectPool.Release(component.CachedGameObject);
                }
            });
        }

        #region update
        private IEnumerator _InvokeOnUpdatePage(Transform pageTransform, int pageIndex)
        {
            if (onUpdatePage != null)
            {
                return onUpdatePage(pageTransform, pageIndex, _objectPool);
            }

            // Null means no handler is subscribed.
            return null;
        }
        #endregion

        #region Event
        /// <summary>
        /// Always returns three slots in the order previous, current, next, padding with null at
        /// the edges. Index 0 gives [null, p0, p1]. The slot positions match releaseTargetIndex.
        /// </summary>
        private List<Transform> _GetPageContainerTransformList(int pageIndex)
        {
            List<Transform> pageTransformList = new List<Transform>();
            if (pageIndex > 0)
            {
                pageTransformList.Add(_scrollSnap.GetPageTransform(pageIndex - 1));
            }
            else
            {
                pageTransformList.Add(null);
            }
            pageTransformList.Add(_scrollSnap.GetPageTransform(pageIndex));
            if (pageIndex < _scrollSnap.LastPageIndex)
            {
                pageTransformList.Add(_scrollSnap.GetPageTransform(pageIndex + 1));
            }
            else
            {
                pageTransformList.Add(null);
            }

            return pageTransformList;
        }

        private void _OnPageMoveStart(GameObject pageObj, int pageIndex)
        {
            int lastViewdPageIndex = _lastViewdPageIndex;
            _lastViewdPageIndex = pageIndex;
            int pageIndexDistance = pageIndex - lastViewdPageIndex;
            // A move to the same page does nothing unless an update is forced.
            if (pageIndexDistance == 0 && !_forceUpdatePage) { return; }
            _forceUpdatePage = false;

            List<Transform> pageTransformList = _GetPageContainerTransformList(lastViewdPageIndex);
            // Moving forward releases slot 0, the page before the old one. Moving backward, or a
            // forced same-page update, releases slot 2. For example, a move from 3 to 4 uses the
            // window 2, 3, 4 and releases page 2.
            int releaseTargetIndex = pageIndexDistance > 0 ? 0 : TriadicScrollSnap._TRIADIC_PAGE_NUM - 1;

            // The pending fill of the page being released is cancelled: lastViewed-1 going
            // forward, lastViewed+1 going backward, and lastViewed itself for a forced update.
            if (pageIndexDistance > 0)
            {
                int prePageIndex = lastViewdPageIndex - 1;
                _StopCoroutineByPageIndex(prePageIndex);
            }
            else if (pageIndexDistance < 0)
            {
                int nextPageIndex = lastViewdPageIndex + 1;
                _StopCoroutineByPageIndex(nextPageIndex);
            }
            else
            {
                _StopCoroutineByPageIndex(lastViewdPageIndex);
            }

            // 移動方向と反対側のページの子を解放する
            Transform releaseTargetTransform = pageTransformList[releaseTargetIndex];
            if (releaseTargetTransform != null)
            {
                // Children are collected into a list before releasing, so the loop does not walk
                // the live hierarchy while the pool takes them.
                List<Transform> childList = new List<Transform>();
                for (int i = 0; i < releaseTargetTransform.childCount; i++)
                {
                    childList.Add(releaseTargetTransform.GetChild(i));
                }

                foreach (Transform child in childList)
                {
                    _objectPool.Release(child.gameObject);
                }
            }

            Transform prePageTransform = null;
            Transform pageTransform = null;
            Transform nextPageTransform = null;

            // 現在のページからページ更新.
            pageTransform = _scrollSnap.GetPageTransform(pageIndex);
            // Only empty pages are filled; a page that already has children is left as it is.
            if (pageTransform.childCount == 0)
            {
                _RegisterCoroutine(pageIndex, _InvokeOnUpdatePage(pageTransform, pageIndex));
            }
            // Going forward, the new page's neighbours are filled if they exist; a move from 3 to
            // 4 checks pages 3, 4 and 5.
            if (pageIndex >= lastViewdPageIndex)
            {
                // 前へ進む場合.
                if (pageIndex > 0)
                {
                    int prePageIdx = (pageIndex - 1);
                    prePageTransform = _scrollSnap.GetPageTransform(prePageIdx);
                    if (prePageTransform.childCount == 0)
                    {
                        _RegisterCoroutine(prePageIdx, _InvokeOnUpdatePage(prePageTransform, prePageIdx));
                    }
                }
                if (pageIndex < _scrollSnap.LastPageIndex)
                {
                    int nextPageIdx = (pageIndex + 1);
                    nextPageTransform = _scrollSnap.GetPageTransform(nextPageIdx);
                    if (nextPageTransform.childCount == 0)
                    {
                        _RegisterCoroutine(nextPageIdx, _InvokeOnUpdatePage(nextPageTransform, nextPageIdx));
                    }
                }
            }
            else
            {
                // 戻る場合.
                if (pageIndex > 0)
                {
                    // Going backward, a move from 4 to 3 checks pages 2, 3 and 4.
                    int nextPageIdx = (pageIndex - 1);
                    nextPageTransform = _scrollSnap.GetPageTransform(nextPageIdx);

                    if (nextPageTransform.childCount == 0)
                    {
                        _RegisterCoroutine(nextPageIdx, _InvokeOnUpdatePage(nextPageTransform, nextPageIdx));
                    }
                }
                prePageTransform = _scrollSnap.GetPageTransform(pageIndex + 1);
                if (prePageTransform.childCount == 0)
                {
                    int prePageIndex = (pageIndex + 1);
                    _RegisterCoroutine(prePageIndex, _InvokeOnUpdatePage(prePageTransform, prePageIndex));
                }
            }

            // The runner is restarted so it picks up this move's registrations.
            if (_serialCoroutine != null)
            {
                StopCoroutine(_serialCoroutine);
            }
            _serialCoroutine = StartCoroutine(_SerialStartCoroutine(pageIndex));
        }

        private void _RegisterCoroutine(int pageIndex, IEnumerator coroutine)
        {
            //対象のページインデックスの生成処理を中止し、上書きする.
            _StopCoroutineByPageIndex(pageIndex);
            _pageIndexToCoroutineMap[pageIndex] = coroutine;
        }

        private IEnumerator _SerialStartCoroutine(int currentPageIndex)
        {
            // スクロールスナップの完了処理を待つ.
            yield return null;

            // 登録済みのページインデックスの生成処理を中止.
            foreach (int pageIndex in _pageIndexToCoroutineMap.Keys.ToArray())
            {
                // Fills are stopped without unregistering, so the same enumerators can be started
                // again below.
                _StopCoroutineByPageIndex(pageIndex, false);
            }

            // 指定したページを順番に生成.
            foreach (int coroutineIndex in _pageIndexToCoroutineMap.Keys
                                             .OrderByDescending(pageIndex => pageIndex == currentPageIndex)
                                             .ThenBy(pageIndex => pageIndex).ToArray())
            {
                // Rechecked because the map can change while an earlier fill is being awaited.
                if (_pageIndexToCoroutineMap.ContainsKey(coroutineIndex))
                {
                    // Yielding on StartCoroutine waits for each fill to finish before the next one
                    // begins.
                    yield return StartCoroutine(_pageIndexToCoroutineMap[coroutineIndex]);
                }
            }
        }

        private void _StopCoroutineByPageIndex(int pageIndex, bool unregister = true)
        {
            if (!_pageIndexToCoroutineMap.ContainsKey(pageIndex))
            {
                return;
            }

            IEnumerator coroutine = _pageIndexToCoroutineMap[pageIndex];
            // Only non-null entries are stopped and removed; a null entry stays in the map.
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                if (unregister)
                {
                    _pageIndexToCoroutineMap.Remove(pageIndex);
                }
            }
        }
        #endregion
    }
}
