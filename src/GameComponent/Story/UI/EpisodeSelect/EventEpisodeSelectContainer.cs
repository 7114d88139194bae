/*
 * Event episode list screen: Show rebuilds one spawned row per episode, fades the container in and
 * plays the eyecatch, then activates the content objects and runs the callback once the eyecatch
 * finishes. Hide plays the eyecatch out, then fades the container and deactivates it. The
 * _isDisplayed flag makes repeated Show or Hide calls short-circuit. Row clicks and the eyecatch's
 * button are re-raised as this container's own events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Story;
using Mana.GameComponent.Story.UI.Common;
namespace Mana.GameComponent.Story.UI.EpisodeSelect
{
    public class EventEpisodeSelectContainer : GameBehaviour
    {
        [SerializeField]
        GameObject _eventEpisodeListBasePrefab;
        [SerializeField]
        Transform _eventEpisodeListParentTransform;
        [SerializeField]
        EventWorldEyecatch _eventEpisodeEyecatch;
        [SerializeField]
        List<GameObject> _contentList;
        [SerializeField]
        AnimatorHandler _containerHandler;
        [SerializeField]
        CanvasGroup _canvasGroup;

        public event Action<StoryEpisode> onEventEpisodeClicked = delegate {};
        public event Action onShowNormalWorldSelectButtonClicked = delegate {};  // 章選択ボタンが押された通知

        /// <summary>
        /// Holds every spawned row so the next Show can destroy them before building anew.
        /// </summary>
        List<EventEpisodeListBase> _episodeBaseList = new List<EventEpisodeListBase>();  // Prefabで生成して保持しておくリスト
        bool _isDisplayed = false;

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Initialize()
        {
            // Starts fully transparent. The next line forwards the delegate this event holds at
            // this moment, so listeners must subscribe to the container before Initialize to be
            // reached through the eyecatch button.
            _canvasGroup.alpha = 0.0f;

            // 通知処理の紐付け
            _eventEpisodeEyecatch.onShowNormalWorldSelectButtonClicked += onShowNormalWorldSelectButtonClicked;
        }
    
        #region Public Function

        /// <summary>
        /// イベントの節一覧を表示する。
        /// </summary>
        public void Show(List<StoryEpisode> eventEpisodeList, bool isAnimation, Action callback)
        {
            // A second Show while already displayed returns without rebuilding rows or running
            // callback.
            if (_isDisplayed) {
                return;
            }

            _isDisplayed = true;
            // Old rows are destroyed before new ones are spawned, so the list never accumulates.
            _ResetEpisodeView();
            _DeployEpisodeView(eventEpisodeList);

            CachedGameObject.SetActive(true);

            _containerHandler.Play(Convert.ToString(_Trigger.FadeIn), false);
            _eventEpisodeEyecatch.Show(isAnimation, () =>
            {
                _contentList.ForEach(content => content.SetActive(true));
                CallbackUtil.Run(callback);
            });
        }

        public void Hide(Action callback = null)
        {
            // When already hidden, the callback still runs immediately, so callers can chain on
            // it.
            if (!_isDisplayed) {
                CallbackUtil.Run(callback);
                return;
            }

            _isDisplayed = false;
            // The eyecatch exits first; only after it finishes does the container fade out and get
            // deactivated.
            _eventEpisodeEyecatch.Hide(Vector3.zero, () =>
            {
                _containerHandler.Play(Convert.ToString(_Trigger.FadeOut), () =>
                {
                    CachedGameObject.SetActive(false);
                    CallbackUtil.Run(callback);
                },false);
            });
        }

        #endregion

        #region Private Function

        // 子パーツを生成.
        void _DeployEpisodeView(List<StoryEpisode> episodeList)
        {
            // One clock read is shared by every row.
            var now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            foreach(StoryEpisode episode in episodeList)
            {
                EventEpisodeListBase prefab = CommonUITools.SpawnPrefab<EventEpisodeListBase>(_eventEpisodeListBasePrefab, _eventEpisodeListParentTransform);
                // Each row's click is relayed as the container-level event.
                prefab.onEpisodeClicked += (StoryEpisode selectedEpisode) =>
                {
                    // ボタン押下全体を通知
                    onEventEpisodeClicked(selectedEpisode);
                };
                prefab.SetEpisode(episode, now);
                _episodeBaseList.Add(prefab);
            }
        }

        // 生成したPrefabを破棄.
        void _ResetEpisodeView()
        {
            foreach(EventEpisodeListBase listItem in _episodeBaseList)
            {
                Destroy(listItem.gameObject);
            }
            _episodeBaseList.Clear();
        }

        #endregion

        enum _Trigger
        {
            FadeIn,FadeOut
        }
    }
}
