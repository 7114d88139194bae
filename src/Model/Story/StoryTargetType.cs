/*
 * World is 1 and Stage 2; zero, the default, names neither.
 */
namespace Mana.Model.Story
{
    public enum StoryTargetType
    {
        World = 1,
        Stage
    }
}
