/*
 * Spawns the next initial mana crystal for the single target user. It waits for any mana animation
 * in progress, asks the mana controller for that user's crystal, spawns it if one exists, then
 * waits again, so the command finishes only after the spawn animation settles.
 */
using System.Collections;
using Mana.Model.Battle.Command;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.Command.EffectLogic;
using Mana.GameComponent.Battle.UI.ManaCost;

namespace Mana.GameComponent.Battle.Command.Effect
{
	public class IncrementMaxManaEffectCommand : ViewCommandBase
	{
		private LogicResultData _resultData;
	    private uint _targetUserId;

		public IncrementMaxManaEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
		{
			this._resultData = (LogicResultData)resultData;
            _targetUserId = this._resultData.battleTargetInfo.GetSingleTargetUserId();
		}

		public override IEnumerator ViewExecute()
		{
            var manaController = _battleUI.GetManaController();

            while (manaController.CurrentState == ManaController.AnimationState.Playing)
            {
                yield return null;
            }

            var manaCrystal = manaController.GetNextInitManaCrystal(_targetUserId);

            // When no crystal is returned, nothing is spawned and the command ends after the
            // second wait.
            if (manaCrystal)
            {
                manaCrystal.SpawnMana(() => { });
            }

            while (manaController.CurrentState == ManaController.AnimationState.Playing)
            {
                yield return null;
            }
		}
	}
}
