/*
 * None is 0, so an unset banner condition reads as None.
 */
namespace Mana.Model.MainMenu
{
    public enum BannerConditionType
    {
        None = 0,

        UnachievedMission = 1,
    }
}
