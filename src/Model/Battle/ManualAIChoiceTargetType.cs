/*
 * Target kind for a manual choice; None is 0, so it is the default value.
 */
namespace Mana.Model.Battle
{
    public enum ManualAIChoiceTargetType
    {
        None = 0,
        Cell = 1,
        Guardian = 2
    }
}
