/*
 * A view command with no visuals: its coroutine ends immediately, so the sequence moves on in the
 * same frame without showing anything for this result.
 */
using System.Collections;
using Mana.GameComponent.Battle.Command.EffectLogic;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
	public class NotImplementedEffectCommand : ViewCommandBase
	{
		public NotImplementedEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
		{
		}

		public override IEnumerator ViewExecute()
		{
		    yield break;
		}
    }
}
