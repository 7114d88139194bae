/*
 * Banner kinds carry fixed codes; 4 has no member, and RankMatchReward sits at 101.
 */
namespace Mana.Model.MainMenu
{
    public enum BannerType
    {
        Browser = 1,

        Gacha = 2,

        Episode = 3,

        Colosseum = 5,

        Information = 6,

        Mission = 7,

        Arena = 8,

        RankMatchReward = 101,
    }
}
