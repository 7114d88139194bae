/*
 * Visual half of the life-time check command: the result carries nothing to draw, so ViewExecute
 * ends at once and the queue moves straight on.
 */
using System.Collections;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    /// <summary>
    /// 生存時間について能力を処理するコマンド
    /// </summary>
    public class CheckLifeTimeAndExpireAbilityEffectCommand : ViewCommandBase
    {
        public CheckLifeTimeAndExpireAbilityEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
        }

        public override IEnumerator ViewExecute()
        {
            // 描画処理を特に行わない
            yield break;
        }
    }
}
