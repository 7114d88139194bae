/*
 * Shared base for ability update view commands that adds a protected _fieldCard field for
 * subclasses; the constructor only forwards to ViewCommandBase and leaves the field unset.
 */
using Mana.GameComponent.Battle.UI.Field;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public abstract class UpdateAbilityEffectCommandBase : ViewCommandBase
    {
        protected FieldCard _fieldCard;

        public UpdateAbilityEffectCommandBase(LogicResultDataBase resultData, BattleUI battleUI)
            : base(resultData, battleUI)
        {
        }
    }
}
