/*
 * Validator contract; the parameterless Validate returns a BattleValidationResult, so inputs live
 * in the implementer.
 */
namespace Mana.Model.Battle.Validator
{
    public interface IBattleValidator
    {
        BattleValidationResult Validate();
    }
}
