/*
 * Shows nothing for a summon result: the constructor only passes the data to the base class and
 * the coroutine ends at once, so the command sequence continues in the same frame.
 */
using System.Collections;
using UnityEngine;

using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Common;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.GameComponent.Battle.Command.EffectLogic;
using Mana.GameComponent.Battle.UI.Field;
using Mana.Library.Animation;

namespace Mana.GameComponent.Battle.Command.Effect
{
	public class SummonEffectCommand : ViewCommandBase
	{
		public SummonEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
		{
		}

		public override IEnumerator ViewExecute()
		{
		    yield break;
		}
	}
}
