using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.UGUICustom
{
    /// <summary>
    /// A ScrollRect that snaps to pages: each child of its content is one page. Moving to a page tells
    /// onPageMoveStartCallback and, once it is there, onPageMoveEndCallback; with auto swipe on, it
    /// moves to the next page (wrapping round) every auto swipe interval.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class UIScrollSnap : MonoBehaviour
    {
        [SerializeField]
        private float _autoSwipeInterval = 5f;

        public event Action<GameObject, int> onPageMoveStartCallback = delegate { };
        public event Action<GameObject, int> onPageMoveEndCallback = delegate { };

        private ScrollRect _scrollRect;
        private readonly List<Transform> _pages = new List<Transform>();
        private bool _isAutoSwipe;
        private float _autoSwipeElapsed;

        private int _currentPage;

        public int CurrentPage()
        {
            return _currentPage;
        }

        public int TotalPage
        {
            get { return _pages.Count; }
        }

        public int LastPageIndex
        {
            get { return Mathf.Max(0, _pages.Count - 1); }
        }

        public void Initialize()
        {
            _scrollRect = GetComponent<ScrollRect>();
            InitializePages();
        }

        /// <summary>
        /// Takes the content's active children as the pages and goes back to the first.
        /// </summary>
        public void InitializePages()
        {
            _pages.Clear();
            if (_scrollRect != null && _scrollRect.content != null)
            {
                foreach (Transform child in _scrollRect.content)
                {
                    if (child.gameObject.activeSelf)
                    {
                        _pages.Add(child);
                    }
                }
            }
            _currentPage = 0;
            _autoSwipeElapsed = 0f;
            _SetScrollPosition();
        }

        public Transform GetPageTransform(int index)
        {
            return index >= 0 && index < _pages.Count ? _pages[index] : null;
        }

        /// <summary>
        /// Moves to the page at once; immediate (TriadicScrollSnap passes true when it sets up its
        /// pages) changes nothing here, as this snap has no scroll animation to skip.
        /// </summary>
        public void GotoPageByIndex(int index, bool immediate = false)
        {
            if (_pages.Count == 0)
            {
                return;
            }
            int page = Mathf.Clamp(index, 0, LastPageIndex);
            GameObject pageObject = _pages[page].gameObject;
            onPageMoveStartCallback(pageObject, page);
            _currentPage = page;
            _SetScrollPosition();
            onPageMoveEndCallback(pageObject, page);
        }

        public void UseAutoSwipe(bool isAutoSwipe)
        {
            _isAutoSwipe = isAutoSwipe;
            _autoSwipeElapsed = 0f;
        }

        private void _SetScrollPosition()
        {
            if (_scrollRect != null)
            {
                _scrollRect.horizontalNormalizedPosition = LastPageIndex == 0 ? 0f : (float)_currentPage / LastPageIndex;
            }
        }

        private void Update()
        {
            if (!_isAutoSwipe || _pages.Count < 2)
            {
                return;
            }
            _autoSwipeElapsed += Time.deltaTime;
            if (_autoSwipeElapsed >= _autoSwipeInterval)
            {
                _autoSwipeElapsed = 0f;
                GotoPageByIndex((_currentPage + 1) % _pages.Count);
            }
        }
    }
}
