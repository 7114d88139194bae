/*
 * Plays the transformation animation when a creature on the field is replaced by another card, and
 * holds the command until the animation callback fires.
 */
using System.Collections;
using Mana.GameComponent.Battle.Helper;
using Mana.GameComponent.Battle.UI.Field;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class ChangeCreatureEffectCommand : ViewCommandBase
    {
        private ChangeCreatureCommandResultData _resultData;

        public ChangeCreatureEffectCommand(LogicResultData resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            _resultData = (ChangeCreatureCommandResultData) resultData;
        }

        public override IEnumerator ViewExecute()
        {
            var helper = new BattleTargetInfoUIHelper(_resultData.battleTargetInfo, _battleUI);
            var lifeGameComponent = helper.GetSingleLifeGameComponent();
            // Only a FieldCard can play the change animation. If the single target resolves to any
            // other life component, such as a guardian, nothing is shown and the command ends at
            // once.
            if (lifeGameComponent is FieldCard)
            {
                var isAnimationEnd = false;
                var targetFieldCard = (FieldCard)lifeGameComponent;
                targetFieldCard.StartChangeAnimation(_resultData.changeCreatureTargetUserCard,
                    () => { isAnimationEnd = true; });
                while (!isAnimationEnd)
                {
                    yield return null;
                }
            }
            
            yield break;
        }
    }
}
