/*
 * Skill kinds grouped in bands of one hundred by effect family, with keyword abilities from 10001
 * up. Undef is 0 and the default. Numbers inside a band are explicit and not contiguous, so check
 * a new number against its band instead of adding one to the previous line.
 */
namespace Mana.Model.Battle.Skill
{
    public enum SkillType
    {
        Undef = 0,
        /// <summary>
        /// 101–114: changing or fixing unit parameters, including multiplicative and count-based
        /// forms.
        /// </summary>
        ChangeParameter = 101,
        FixedParameter = 102,
        ChangeParameterByTribeSkill = 105,
        ChangeOwnParameterByDestroyedUnitNumSkill = 106,
        ReduceLifeToHalfSkill = 107,
        SwapAtkForHpSkill = 108,
        ChangeParameterByTargetUnitSkill = 109,
        ChangeParameterMultiplicativelySkill = 111,
        ReduceLifeToHalfAndChangeParameterSkill = 112,
        ChangeParameterByOtherTargetUnitSkill = 113,
        ChangeParameterByTargetFieldUserCardNumSkill = 114,
        /// <summary>
        /// 201–209: damage, including drain and fight forms, scaled by hand size, terrain or unit
        /// parameters.
        /// </summary>
        DamageSkill = 201,
        HandCardNumDamage = 203,
        TerrainNumDamageSkill = 204,
        DamageByUnitParamSkill = 205,
        DrainSkill = 206,
        FightSkill = 207,
        TerrainElementNumDamageSkill = 208,
        FightSpellSkill = 209,
        /// <summary>
        /// 302–303: healing and life changes; 301 is not assigned.
        /// </summary>
        HealSkill = 302,
        ChangeLifeByMaxUnitPowerSkill = 303,
        /// <summary>
        /// 401–406: creating and destroying terrain, with random and alliance-based forms.
        /// </summary>
        CreateTerrainSkill = 401,
        CreateTerrainByAllianceIdSkill = 402,
        DestroyTerrainSkill = 403,
        CreateRandomTerrainSkill = 404,
        DoActionWithTerrainNumSkill = 405,
        CreateRandomTerrainByAllianceIdSkill = 406,
        /// <summary>
        /// 501–507: destroying creatures, some followed by mana gain, another skill or an action.
        /// </summary>
        DestroyCreatureSkill = 501,
        AddManaByDestroyCreatureAtkSkill = 503,
        DestroyCreatureExceptEachHighestAtkSkill = 504,
        DestroyCreatureAndSkillExecuteSkill = 505,
        DestroyCreatureAndDoActionSkill = 506,
        DestroyCreaturesAndDoActionByDestroyedNumSkill = 507,
        /// <summary>
        /// 601–604: drawing cards; 602 is not assigned.
        /// </summary>
        DrawCardSkill = 601,
        DrawCardByOwnerUnitNumSkill = 603,
        DrawCardsByMaxUnitPowerSkill = 604,
        /// <summary>
        /// 701–711: adding cards, chosen by id, alliance, compared parameter or unit.
        /// </summary>
        AddCardSkill = 701,
        AddExternalCardByCardIdSkill = 702,
        AddExCardByAllianceCardTypeTribeSkill = 703,
        AddCardByComparingParameterSkill = 704,
        AddExCardByComparingTerrainNumWithParameterSkill = 705,
        AddCardByAllianceIdSkill = 706,
        AddCardAndExecuteUsingCardParameterSkill = 707,
        AddExCardByCardIdsSkill = 708,
        AddExCardByTargetUnitSkill = 709,
        AddExCardByTriggerUnitSkill = 710,
        AddCopiedCardFromDeckSkill = 711,
        ReturnCardToHandSkill = 801,
        DoActionWithHandCardNumSkill = 802,
        /// <summary>
        /// 901–907: mana and max-mana changes, scaled by terrain, unit parameters or remaining
        /// mana.
        /// </summary>
        AddManaSkill = 901,
        AddMaxManaSkill = 902,
        AddManaByTerrainNumSkill = 903,
        AddManaByDiedUnitParameterSkill = 904,
        AddManaByUnitParameterSkill = 905,
        AddManaByTerrainElementNumSkill = 906,
        DoActionWithRemainingManaSkill = 907,
        /// <summary>
        /// 1001–1014: changing, deploying, moving, swapping or reanimating creatures.
        /// </summary>
        ChangeCreatureSkill = 1001,
        DeploySkill = 1002,
        SlideCreatureSkill = 1003,
        AddTriggerAbilitySkill = 1004,
        ChangeCreatureRandomlySkill = 1005,
        ReanimateSkill = 1006,
        DeployCopiedCreatureByTerrainSkill = 1007,
        ChangeCreatureByTargetSkill = 1008,
        DeployCreatureByComparingPrameterSkill = 1009,
        MoveCreatureAndSkillExecuteSkill = 1010,
        SwapCreatureForTargetUnitSkill = 1011,
        DeployCopiedCreatureWithSameUnitSkill = 1012,
        SwapTriggerUnitForTargetUnitSkill = 1013,
        DeployUnitFromDeckSkill = 1014,
        /// <summary>
        /// 1101–1104: skills that run other skills or actions.
        /// </summary>
        RandomSkillExecuteSkill = 1101,
        UsingCardParameterSkill = 1102,
        TargetCoordinationSkill = 1103,
        DoActionSkill = 1104,
        /// <summary>
        /// 1201–1601: DoAction variants scaled by tribe count, source unit parameters, used card
        /// count or target count, with guardian awakening at 1501.
        /// </summary>
        DoActionWithTribeNumSkill = 1201,
        DoActionWithSourceUnitParameterSkill = 1301,
        DoActionWithSourceUnitGroupParameterSkill = 1302,
        DoActionWithUsedCardNumSkill = 1401,
        AwakeGuardianSkill = 1501,
        DoActionByNumOfSpecifiedTargetSkill = 1601,
        /// <summary>
        /// 10001 onward: keyword abilities; 10003 is not assigned.
        /// </summary>
        HasteSkill = 10001,
        SilenceSkill = 10002,
        TauntSkill = 10004,
        FreezeSkill = 10005,
        StealthSkill = 10006,
        ReduceDamageSkill = 10007,
        IndestructibleSkill = 10008,
        UnblockableSkill = 10009,
        GutsSkill = 10010,
        UnattackableSkill = 10011,
        BarrierSkill = 10012,
        FixGuardianPowerCostSkill = 10013,
    }
}
