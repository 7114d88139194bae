/*
 * Recipe user types 1–3; none is 0, so default(UserType) matches no name.
 */
namespace Mana.Model.Deck.Recipe
{
    public enum UserType
    {
        Light = 1,
        Middle = 2,
        Heavy = 3,
    }
}
