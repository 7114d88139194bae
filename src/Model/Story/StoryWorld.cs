/*
 * Combines a story world's master model with the player's progress record and a lock flag that is
 * set from outside, and derives from them whether the world counts as new or fully cleared. A
 * locked world reports neither state, whatever its progress. A missing progress record counts as
 * new and never as cleared.
 */
namespace Mana.Model.Story {
    using System;
    using Mana.Model.MasterData;

    public class StoryWorld {
        public StoryWorld(StoryWorldModel worldModel, PlayerData.UserStoryProgressModel worldProgress) {
            WorldModel = worldModel;
            _WorldProgress = worldProgress;
        }

        /// <summary>
        /// May be null when the player has no progress record for this world; IsNew and IsCleared
        /// both treat null as not started.
        /// </summary>
        private PlayerData.UserStoryProgressModel _WorldProgress;

        /// <summary>
        /// ストーリーワールドマスタモデルの取得
        /// </summary>
        public StoryWorldModel WorldModel {
            get;
            private set;
        }

        /// <summary>
        /// ロックフラグ
        /// </summary>
        public bool IsLocked {
            get;
            private set;
        }

        /// <summary>
        /// ロックフラグを設定する 
        /// </summary>
        /// <param name="isLocked"></param>
        public void SetLocked(bool isLocked) {
            IsLocked = isLocked;
        }

        /// <summary>
        /// 未クリアか
        /// </summary>
        /// <returns></returns>
        public bool IsNew() {
            // The lock check comes first, so a locked world reports false here even when its
            // progress is New.
            if (IsLocked) {
                return false;
            }

            return _WorldProgress == null || _WorldProgress.Progress == StoryProgress.New;
        }

        /// <summary>
        /// すべてのチャプターをクリアしたか
        /// </summary>
        /// <returns></returns>
        public bool IsCleared() {
            if (IsLocked) {
                return false;
            }

            // The null check must come before the Progress read; with no record the world is not
            // cleared.
            return _WorldProgress != null && _WorldProgress.Progress == StoryProgress.Cleared;
        }
    }
}
