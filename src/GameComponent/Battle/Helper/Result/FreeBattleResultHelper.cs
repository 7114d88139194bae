/*
 * Shows the free-battle result modal with the win flag and, when it closes, sends the player back
 * to the casual scene.
 */
using Mana.Framework.GameComponent;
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
    public class FreeBattleResultHelper : BattleResultHelper
    {
        public FreeBattleResultHelper(BattleInfo battleInfo, BattleServiceManager serviceManager, BattleUI battleUI) : base(battleInfo, serviceManager, battleUI)
        {
        }

        public override IObservable<Unit> ShowNextBattleResultModal(GameObject prefab, Transform baseTransform)
        {
            _modalWindow = ModalWindow.CreateModal<FreeBattleResultModal>(prefab, baseTransform);
            var dialog = _modalWindow as FreeBattleResultModal;
            dialog.onBackClicked += _BackToCasual;
            // _isWin is only set once StoreBattleResult has run.
            dialog.Show(_isWin);

            // Completes when the modal signals that it is ready to end the result.
            return _modalWindow.OnReadyToResultEndObservable;
        }

        private void _BackToCasual(bool isRetry)
        {
            CasualSceneParam sceneParam = null;
            // A retry opens free-match deck select; otherwise the player goes to the casual main
            // screen.
            if (isRetry)
            {
                sceneParam = new CasualSceneParam(CasualSceneParam.SceneType.FreeMatchDeckSelect);
            }
            else
            {
                sceneParam = new CasualSceneParam(CasualSceneParam.SceneType.CasualMain);
            }
            SceneSwitcher.SwitchScene(Scenes.Casual, sceneParam);
        }
    }
}
