/*
 * News modal that lists pickup news items. Show works out the newest UpdatedAt in the incoming
 * list and rebuilds the list items only when that timestamp differs from the one last shown. It
 * then opens the window and resets the scrollbar. Each item's clicks are forwarded into one detail
 * stream, and a separate stream reports the "show more" tap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeldaRel;
using Mana.Model.Information;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Modal
{
    /// <summary>
    /// ピックアップ用のお知らせモーダル
    /// </summary>
    public class PickupInformationModalWindow : ModalWindow
    {
        /// <summary>
        /// お知らせに使われるリストのPrefab
        /// </summary>
        /// <remarks>
        /// 各お知らせ毎にこのPrefabを生成し初期化する
        /// </remarks>
        [SerializeField] private GameObject _pickupInformationListCommonPrefab;

        /// <summary>
        /// お知らせリストのコンテナTransform
        /// </summary>
        [SerializeField] private Transform _scrolledListContainerTransform;

        /// <summary>
        /// スクロールバー
        /// </summary>
        [SerializeField] 
        private Scrollbar _scrollbar;

        /// <summary>
        /// リスト要素のクリックのイベントを貯めるステーション
        /// </summary>
        private Subject<NewsTopModel> _onClickDetailSubject = new Subject<NewsTopModel>();

        /// <summary>
        /// "もっと見る"リンクのクリックのイベントを貯めるステーション
        /// </summary>
        private Subject<Unit> _onClickShowMoreSubject = new Subject<Unit>();
        
        /// <summary>
        /// お知らせのリストアイテム
        /// </summary>
        private List<PickupInformationListCommon> _itemList = new List<PickupInformationListCommon>();

        /// <summary>
        /// Starts at Unix time 0, which is also the value computed for an empty list, so an empty
        /// first list causes no rebuild.
        /// </summary>
        private UnixTime _latestUpdatedAt = new UnixTime(0);

        /// <summary>
        /// 表示
        /// </summary>
        public void Show(TopNewsListModel topNewsListModel)
        {
            // Only the newest update time is compared, so a change that leaves the maximum
            // UpdatedAt unchanged reuses the existing items. If the list had items and then
            // arrives empty, the value drops to 0 and the old items are removed.
            var latestUpdatedAt = topNewsListModel.News.Count > 0
                ? topNewsListModel.News.Max(model => model.MetaInformation.UpdatedAt)
                : new UnixTime(0);
            var isNewViewData = !_latestUpdatedAt.Equals(latestUpdatedAt);
            if (isNewViewData)
            {
                _latestUpdatedAt = latestUpdatedAt;
                _Initialize(topNewsListModel);
            }
            
            base.Show();
			
            // Set on every Show, including when the list was not rebuilt.
            _scrollbar.value = 1.0f;
        }

        /// <summary>
        /// '詳細ページへ'のクリックイベント
        /// </summary>
        public IObservable<Unit> OnClickShowMoreAsObservable()
        {
            return _onClickShowMoreSubject.AsUnitObservable();
        }

        /// <summary>
        /// 'もっと見る'のタップ
        /// </summary>
        public void OnClickShowMore()
        {
            // Listeners subscribe through OnClickShowMoreAsObservable.
            _onClickShowMoreSubject.OnNext(Unit.Default);
        }

        /// <summary>
        /// リスト要素のクリックストリーム
        /// </summary>
        public IObservable<NewsTopModel> OnClickDetailAsObservable()
        {
            return _onClickDetailSubject.AsObservable();
        }

        /// <summary>
        /// お知らせ
        /// </summary>
        private void _Initialize(TopNewsListModel topNewsListModel)
        {
            // Old items are destroyed before new ones are spawned, so the container holds only the
            // current list.
            _itemList.ForEach(item => UnityEngine.Object.Destroy(item.CachedGameObject));
            _itemList.Clear();
            
            // Items are spawned in the order of the News list.
            for (var i = 0; i < topNewsListModel.News.Count; i++)
            {
                var data = topNewsListModel.News[i];
                var listPiece = CommonUITools.SpawnPrefab<PickupInformationListCommon>(
                        _pickupInformationListCommonPrefab, _scrolledListContainerTransform);
                listPiece.Initialize(data);
                listPiece.OnClickedAsObservable()
                    .Subscribe(_onClickDetailSubject.OnNext);
                _itemList.Add(listPiece);
            }
        }
    }
}
