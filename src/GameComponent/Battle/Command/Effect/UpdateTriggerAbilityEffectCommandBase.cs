/*
 * Intermediate base for trigger ability views; it adds no members, and its protected constructor
 * only forwards to UpdateAbilityEffectCommandBase, so each subclass supplies its own ViewExecute.
 */
using Mana.GameComponent.Battle.Command.EffectLogic;
using Mana.GameComponent.Battle.UI.Field;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    // 能力を使用したことを表示
    // 例：トリエラ
    public abstract class UpdateTriggerAbilityEffectCommandBase : UpdateAbilityEffectCommandBase
    {
        protected UpdateTriggerAbilityEffectCommandBase(LogicResultDataBase resultData, BattleUI battleUI)
            : base(resultData, battleUI)
        {
        }
    }
}
