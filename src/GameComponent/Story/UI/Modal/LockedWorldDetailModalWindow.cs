/*
 * Modal for a locked world: Show writes the unlock description and hides every thumbnail. It then
 * fills one thumbnail per prerequisite world ID, in order, before opening the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Mana.Model.Story;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Story.UI.WorldSelect;

namespace Mana.GameComponent.Story.UI.Modal
{
    /// <summary>
    /// 未解放のワールドをクリックした際のモーダル.
    /// </summary>
    public class LockedWorldDetailModalWindow : ModalWindow
    {
        [SerializeField]
        Text _descriptionText;

        [SerializeField]
        List<WorldThumb> _worldThumbList;

        #region Public Functions

        /// <summary>
        /// 解放条件を表示します.
        /// </summary>
        /// <param name="lockedWorld">ロック中のワールド.</param>
        /// <param name="worldList">ワールドの一覧.</param>
        public void Show(StoryWorld lockedWorld, List<StoryWorld> worldList)
        {
            _SyncWorldCondition(lockedWorld, worldList);

            Show();
        }

        #endregion

        #region Private Functions

        // 解放条件のワールドの情報を、Thumbに反映.
        void _SyncWorldCondition(StoryWorld lockWorld, List<StoryWorld> worldList)
        {
            // 説明文表示.
            _descriptionText.text = lockWorld.WorldModel.LockConditionDescription;

            // 解放条件のワールドのサムネイルへの参照を洗い替えて、表示を更新.
            _HideAllWorldThumbList();
            // index follows the position in the prerequisite ID list, not the count of matches, so
            // an ID missing from worldList leaves its slot hidden. With IDs 3, 7 and 9, two
            // thumbnails and no world 7, slot 0 shows world 3, slot 1 stays hidden, and 9 is
            // dropped once index reaches 2.
            int index = 0;
            foreach (uint lockConditionWorldId in lockWorld.WorldModel.LockConditionWorldIds)
            {
                // ThumbBase配列の容量に達していたら、以降は無視.
                if (index >= _worldThumbList.Count)
                    break;

                // LockConditionModelのIDに合致したWorldの情報を渡す.
                var episode = worldList.FirstOrDefault(world => world.WorldModel.ID == lockConditionWorldId);
                if (episode != null)
                {
                    var targetThumb = _worldThumbList[index];
                    targetThumb.SetWorld(episode);
                    targetThumb.CachedGameObject.SetActive(true);
                }
                index++;
            }
        }

        // ワールドのサムネイルを全て非表示にする.
        void _HideAllWorldThumbList()
        {
            // Resetting every slot first keeps thumbnails from a previously shown locked world
            // from lingering.
            _worldThumbList.ForEach(world =>
            {
                world.CachedGameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Returns null in place of a hide animation name for the base window to use.
        /// </summary>
        protected override string _GetHideAnimationName()
        {
            // 何もしない.
            return null;
        }

        #endregion
    }
}
