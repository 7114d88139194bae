/*
 * Updates the remaining deck count display for the single target user. It passes whether that user
 * is the self user and the result's LibraryCardNum, shows no animation and ends in the same frame.
 */
using System.Collections;
using Mana.Model.Battle.Command;
using Mana.GameComponent.Common;
using Mana.GameComponent.Battle.Helper;
using Mana.GameComponent.Battle.Controller;

namespace Mana.GameComponent.Battle.Command.Effect
{
	public class RemoveCardFromDeckEffectCommand : ViewCommandBase
	{
		private RemoveCardFromDeckCommandResultData _resultData;
        private uint _targetUserId;

		public RemoveCardFromDeckEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
		{
		    this._resultData = (RemoveCardFromDeckCommandResultData)resultData;
		    _targetUserId = _resultData.battleTargetInfo.GetSingleTargetUserId();
		}

		public override IEnumerator ViewExecute()
		{
            _battleUI.GetDeckController().SetRemainNum(this._resultData.battleInfo.IsSelfUser(_targetUserId), _resultData.LibraryCardNum);

		    yield break;
		}
	}
}
