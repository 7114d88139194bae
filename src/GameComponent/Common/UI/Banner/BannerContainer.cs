/*
 * Fills a scroll-snap banner strip. Models are sorted by ascending DisplayOrder, one Banner prefab
 * is spawned and initialized under the scroll parent per model, and only then is the scroll snap
 * initialized with auto swipe on.
 */
using System;
using System.Collections.Generic;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model.MasterData;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Banner
{
    /// <summary>
    /// バナーリストを保持するコンテナ
    /// UIスクロールスナップを使用し、スワイプによる
    /// </summary>
    public class BannerContainer : GameBehaviour
    {
        [SerializeField]
        private UIScrollSnap _uiScrollSnap;
        [SerializeField]
        private GameObject _bannerPrefab;
        [SerializeField]
        private Transform _scrollParentTransform;

        public void Initialize(List<BannerModel> bannerModelList, Action<int> onMissionBannerClicked = null)
        {
            // ディスプレイオーダの小さい順にソートする
            bannerModelList.Sort((BannerModel a, BannerModel b) => { return a.DisplayOrder - b.DisplayOrder; });
            // The list was sorted in place above, so the caller's list is reordered too; equal
            // DisplayOrder values have no set order, since List.Sort is not stable.
            bannerModelList.ForEach((bannerModel) =>
            {
                Banner spawnObj = CommonUITools.SpawnPrefab<Banner>(_bannerPrefab, Vector3.zero, Vector3.one, _scrollParentTransform);
                spawnObj.Initialize(bannerModel, onMissionBannerClicked);
            });

            _uiScrollSnap.Initialize();
            _uiScrollSnap.UseAutoSwipe(true);
        }
    }
}
