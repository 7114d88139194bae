/*
 * Card kinds 1–5, plus CreatureAndSorcery at 100 and Others at 999 outside that range.
 */
namespace Mana.Model.Card
{
    public enum CardType
    {
        Creature = 1,
        Sorcery = 2,
        Trap = 3,
        Terrain = 4,
        Awakening = 5,
        CreatureAndSorcery = 100,
        Others = 999,
    }
}
