/*
 * Adds arena handling to the shared battle result flow. After the base class stores the result, it
 * records the arena win or loss in the same transaction and keeps the win and lose counts from
 * before and after. The result modal takes its guide character name, text key and extra value from
 * arena master rows. Finished-run rows are used when a count has reached its cap; otherwise the
 * win or lose rows are used, keyed by the current count. The back button switches to the arena
 * scene with the before and after counts, so StoreBattleResult must run first or they stay zero.
 */
using System;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI.Result;
using Mana.GameComponent.Common;
using Mana.Model.Arena;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;
using Mana.Service.Battle.ArenaBattle;
using Mana.Service.Battle.Manager;
using UnityEngine;
using Mana.Repository.PlayerData;
using Mana.Model.SceneParameter;
using MIDEFEN.Repository;

namespace Mana.GameComponent.Battle.Helper.Result
{
    public class ArenaBattleResultHelper : BattleResultHelper
    {
        /// <summary>
        /// These counts are captured in StoreBattleResult and passed to the arena scene by
        /// _BackToArena.
        /// </summary>
        private int _beforeWinCount;
        private int _afterWinCount;
        private int _beforeLoseCount;
        private int _afterLoseCount;

        public ArenaBattleResultHelper(BattleInfo battleInfo, BattleServiceManager serviceManager, BattleUI battleUI) : base(battleInfo, serviceManager, battleUI)
        {      
        }

        public override void StoreBattleResult(bool isWin, StorableClaimAchievementTransaction tx)
        {
            base.StoreBattleResult(isWin, tx);

            var userArenaChallengeRepository = new UserArenaChallengeRepository();
            // The before counts are read from the repository before the service runs.
            _beforeWinCount = userArenaChallengeRepository.CreateSingleOrDefault().WinCount;
            _beforeLoseCount = userArenaChallengeRepository.CreateSingleOrDefault().LoseCount;

            var service = new RegisterArenaBattleResultService(userArenaChallengeRepository, new UserArenaTotalStatisticsRepository(), isWin, _battleInfo.OpponentUser.UserId);
            // Passing tx makes the arena update part of the same transaction as the base result.
            service.Execute(tx);

            // The repository is read again after the service runs to get the updated counts.
            _afterWinCount = userArenaChallengeRepository.CreateSingleOrDefault().WinCount;
            _afterLoseCount = userArenaChallengeRepository.CreateSingleOrDefault().LoseCount;
        }

        public override IObservable<UniRx.Unit> ShowNextBattleResultModal(GameObject prefab, Transform baseTransform)
        {
            _modalWindow = Mana.GameComponent.Common.UI.ModalWindow.CreateModal<ArenaBattleResultModal>(prefab, baseTransform);
            var modal = (_modalWindow as ArenaBattleResultModal);
            // Going back from the modal leads to the arena scene with the stored counts.
            modal.onBackClicked += _BackToArena;

            // The counts are read from the repository again here, not taken from the fields set in
            // StoreBattleResult.
            var userArenaChallengeRepository = new UserArenaChallengeRepository();
            var userArenaChallengeModel = userArenaChallengeRepository.CreateSingleOrDefault();
            string name;
            string descriptionKey;
            string arenaVariousValue2;

            // ゲームセット
            if (userArenaChallengeModel.WinCount == Mana.Model.Config.Arena.WIN_COUNT_CAP || userArenaChallengeModel.LoseCount == Mana.Model.Config.Arena.LOSE_COUNT_CAP)
            {
                // Either count reaching its cap ends the run. The finished rows are matched by win
                // count, so a finished run with 3 wins uses the row whose Value1 parses to 3.
                var arenaVariousList = new ArenaVariousRepository().CreateByType(ArenaVariousType.GuideCharaSettingFinished);
                // int.Parse throws on a Value1 that is not numeric, and SingleOrDefault throws if
                // more than one row matches.
                var arenaVarioustModel = arenaVariousList.SingleOrDefault(model => int.Parse(model.Value1) == userArenaChallengeModel.WinCount);
                // The row's fields are read right after this assertion, so a missing row surfaces
                // here first.
                MANA_ASSERT.IsNotNull(arenaVarioustModel, string.Format("WinCount:{0} に対応するArenaVariousType:{1} のArenaVariousMasterのデータが存在しません", userArenaChallengeModel.WinCount, ArenaVariousType.GuideCharaSettingFinished));
                name = arenaVarioustModel.Value2;
                descriptionKey = arenaVarioustModel.Value3;
                arenaVariousValue2 = arenaVarioustModel.Value4;
            }
            // 勝ち
            else if (_isWin)
            {
                // _isWin comes from the base class. The win rows are keyed by the updated win
                // count.
                var arenaVariousList = new ArenaVariousRepository().CreateByType(ArenaVariousType.GuideCharaSettingWin);
                var arenaVarioustModel = arenaVariousList.SingleOrDefault(model => int.Parse(model.Value1) == userArenaChallengeModel.WinCount);
                MANA_ASSERT.IsNotNull(arenaVarioustModel, string.Format("WinCount:{0} に対応するArenaVariousType:{1} のArenaVariousMasterのデータが存在しません", userArenaChallengeModel.WinCount, ArenaVariousType.GuideCharaSettingWin));
                name = arenaVarioustModel.Value2;
                descriptionKey = arenaVarioustModel.Value3;
                arenaVariousValue2 = arenaVarioustModel.Value4;
            }
            // 負け
            else
            {
                // The lose rows are keyed by lose count rather than win count.
                var arenaVariousList = new ArenaVariousRepository().CreateByType(ArenaVariousType.GuideCharaSettingLose);
                var arenaVarioustModel = arenaVariousList.SingleOrDefault(model => int.Parse(model.Value1) == userArenaChallengeModel.LoseCount);
                MANA_ASSERT.IsNotNull(arenaVarioustModel, string.Format("LoseCount:{0} に対応するArenaVariousType:{1} のArenaVariousMasterのデータが存在しません", userArenaChallengeModel.LoseCount, ArenaVariousType.GuideCharaSettingLose));
                name = arenaVarioustModel.Value2;
                descriptionKey = arenaVarioustModel.Value3;
                arenaVariousValue2 = arenaVarioustModel.Value4;
            }
            
            // Only the description key is localized. The name and Value4 are passed to the modal
            // as stored.
            modal.Show(name, GameSingleton<LocalizationManager>.Instance.GetText(descriptionKey), arenaVariousValue2);
            // The caller waits on this observable before the result flow ends.
            return _modalWindow.OnReadyToResultEndObservable;
        }

        private void _BackToArena(bool isRetry)
        {
            // Built from the counts captured in StoreBattleResult, which default to 0 if it never
            // ran.
            var sceneParam = new ArenaSceneParam(_beforeWinCount, _afterWinCount, _beforeLoseCount, _afterLoseCount);
            SceneSwitcher.SwitchScene(Scenes.Arena, sceneParam);
        }
    }
}
