/*
 * Mission condition kinds are numbered implicitly from 1 in declaration order, so BattlePlay is 1
 * and EnterArena is 22; inserting a member mid-list renumbers every member after it.
 */
namespace Mana.Model.Mission
{
    public enum MissionConditionType
    {
        BattlePlay = 1,
        TotalDamage,
        TotalHeal,
        CardDraw,
        CardUse,
        UnitDestroy,
        TerrainGenerate,
        TerrainDestroy,
        DamageAtOneBlow,
        GachaExecute,
        CardGet,
        DeckSave,
        RecipeUse,
        TotalGetDust,
        SellCard,
        EventMatchRank,
        RankUp,
        ContinuousWinNum,
        StageClear,
        TutorialBattlePlay,
        SNSMigrate,
        EnterArena,
    }
}
