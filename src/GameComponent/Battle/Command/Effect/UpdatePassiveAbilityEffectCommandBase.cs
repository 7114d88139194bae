/*
 * Intermediate base for passive ability views; it adds no members and only forwards the result
 * data and battle UI to UpdateAbilityEffectCommandBase, from which it inherits _fieldCard.
 */
using Mana.GameComponent.Battle.Command.EffectLogic;
using Mana.GameComponent.Battle.UI.Field;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    // 能力そのものが更新されたことを表示
    // (能力を使用したことは表示しない)
    public abstract class UpdatePassiveAbilityEffectCommandBase : UpdateAbilityEffectCommandBase
    {
        protected UpdatePassiveAbilityEffectCommandBase(LogicResultDataBase resultData, BattleUI battleUI)
            : base(resultData, battleUI)
        {
        }
    }
}
