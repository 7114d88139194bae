/*
 * Shows the private-battle result modal with the win flag and, when it closes, returns to the
 * casual scene's private-match deck select.
 */
using MIDEFEN;
using Mana.GameComponent.Battle.UI.Result;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.Model.Battle;
using Mana.Model.SceneParameter;
using Mana.Service.Battle.Manager;
using System;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Battle.Helper.Result
{
    public class PrivateBattleResultHelper : BattleResultHelper
    {
        public PrivateBattleResultHelper(BattleInfo battleInfo, BattleServiceManager serviceManager, BattleUI battleUI) : base(battleInfo, serviceManager, battleUI)
        {
        }

        public override void StoreBattleResult(bool isWin, MIDEFEN.Repository.StorableClaimAchievementTransaction tx)
        {
            // Adds nothing beyond the base, which records the battle time and sets the win flag
            // that the modal reads.
            base.StoreBattleResult(isWin, tx);
        }

        public override IObservable<Unit> ShowNextBattleResultModal(GameObject prefab, Transform baseTransform)
        {
            _modalWindow = ModalWindow.CreateModal<PrivateBattleResultModal>(prefab, baseTransform);
            var dialog = _modalWindow as PrivateBattleResultModal;
            dialog.onBackClicked += _BackToCasual;
            dialog.Show(_isWin);

            return _modalWindow.OnReadyToResultEndObservable;
        }

        private void _BackToCasual(bool isRetry)
        {
            // isRetry is not read here: retry and back both lead to private-match deck select.
            var sceneParam = new CasualSceneParam(CasualSceneParam.SceneType.PrivateMatchDeckSelect);
            SceneSwitcher.SwitchScene(Scenes.Casual, sceneParam);
        }
    }
}
