/*
 * Moves a card that was just played out of its owner's hand. A creature card slides toward the
 * field cell it is being summoned into, while a spell or attachment takes the spell path. In both
 * cases the hand controller returns an AnimationResult, and the command yields each frame until it
 * is done. Commands queued after this one therefore start only after the card has left the hand.
 */
using System.Collections;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Field;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class ConsumeCardResourceEffectCommand : ViewCommandBase
    {
        /// <summary> 使用したカードのユーザーID </summary>
        private uint _sourceUserId;

        /// <summary> 使用したカード（手札の中のカード）のシーケンシャルID </summary>
        private uint _targetSequentialCardId;

        /// <summary> 使用したカードのマスターデータのカードID </summary>
        private uint _targetCardId;

        /// <summary> 使用したカードのタイプが生物か否か </summary>
        private bool _isTargetCreature;

        /// <summary> ターゲット情報 </summary>
        BattleTargetInfo _targetInfo;

        public ConsumeCardResourceEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            var consumeCardResourceResultInfo = (ConsumeCardResourceResultInfo) resultData;
            _sourceUserId = consumeCardResourceResultInfo.commandSource.userId;
            _targetSequentialCardId = consumeCardResourceResultInfo.SequentialCardId;
            // The sequential ID identifies the copy in hand, while the card ID identifies its
            // master data; both are forwarded to the hand controller.
            _targetCardId = consumeCardResourceResultInfo.CardInfo.ID;
            _isTargetCreature = consumeCardResourceResultInfo.CardInfo.IsCreature();
            _targetInfo = consumeCardResourceResultInfo.battleTargetInfo;
        }

        public override IEnumerator ViewExecute()
        {
            var handCardController = _battleUI.GetHandCardController();
            AnimationResult result;
            if (_isTargetCreature)
            {
                // 生物
                var fieldArea = _targetInfo.GetSingleTargetFieldArea();
                // The destination is looked up from the command's single target area, using that
                // area's side user ID and field index. Its world position becomes the end point of
                // the shift.
                var targetFieldCell = _battleUI.GetFieldCardController()
                    .GetFieldCellByUserIdAndFieldIndex(fieldArea.TargetSideUserId, fieldArea.GetSingleFieldIndex());
                Vector3 targetPosition = targetFieldCell.CachedTransform.position;
                result = handCardController.ShiftToSummon(_sourceUserId, _targetSequentialCardId, _targetCardId, targetPosition);
            }
            else
            {
                // スペルもしくは添付カード
                result = handCardController.ShiftToSpell(_sourceUserId, _targetSequentialCardId, _targetCardId);
            }

            while (!result.IsDone)
            {
                yield return null;
            }
        }
    }
}
