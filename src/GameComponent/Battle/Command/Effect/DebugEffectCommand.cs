/*
 * Placeholder view step for debug results: it draws nothing and completes at once, so the command
 * queue continues immediately.
 */
using System.Collections;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class DebugEffectCommand : ViewCommandBase
    {
        public DebugEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
        }

        public override IEnumerator ViewExecute()
        {
            yield break;
        }
    }
}
