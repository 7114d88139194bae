/*
 * Animates a card going back from the field to its controller's hand. If the result says the card
 * was not returned, only an alert toast is shown and nothing moves. Otherwise the single target is
 * resolved; when it is a field card, it is removed from the field and a return animation starts
 * from its old position, which the coroutine waits for.
 */
using System.Collections;
using Mana.GameComponent.Battle.Helper;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Field;
using Mana.Library.Animation;
using Mana.Model.Battle.Command;
using Mana.GameComponent.Battle.Controller;
using UnityEngine;
using Mana.GameComponent.Common;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class ReturnCardToHandEffectCommand : ViewCommandBase
    {
        ReturnCardToHandCommandResultData _resultData;

        public ReturnCardToHandEffectCommand(LogicResultData resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            this._resultData = (ReturnCardToHandCommandResultData)resultData;
        }

        public override IEnumerator ViewExecute()
        {
            // 手札の着地点が足りなくて表示されない
            if (!_resultData.isReturnedToHand)
            {
                SceneSingleton<BattleSceneController>.Instance.ShowAlert("BATTLE_SCENE_TOAST_DRAW_CARD_WHEN_HAND_CARD_FULL");
                yield break;
            }
            var helper = new BattleTargetInfoUIHelper(this._resultData.battleTargetInfo, this._battleUI);
            ILifeGameComponent lifeGameComponent = helper.GetSingleLifeGameComponent();

            // Any other kind of life component produces no animation, and the command ends.
            if (lifeGameComponent is FieldCard)
            {
                var targetFieldCard = (FieldCard)lifeGameComponent;
                uint targetUserId = targetFieldCard.GetUserCard().ControllerUserId;

                uint cardId = targetFieldCard.GetUserCard().CardId;
                // The position is read before RemoveCreature so the return animation can start
                // where the card was.
                Vector3 fromPosition = targetFieldCard.CachedTransform.position;

                _battleUI.GetFieldCardController().RemoveCreature(targetFieldCard);

                AnimationResult result = _battleUI.GetHandCardController().ReturnCardToHand(targetUserId, cardId, _resultData.seqId, fromPosition);

                while (result.IsDone == false)
                {
                    yield return null;
                }
            }
            yield break;
        }
    }
}
