/*
 * Skill trigger timings in bands of one hundred by event family. INVALID is 0 and the default, so
 * an unset timing equals none of the named timings. Gaps within a band are deliberate numbering,
 * so new members need a number checked against their band.
 */
namespace Mana.Model.Battle.Skill
{
    public enum TimingType
    {
        INVALID = 0,
        /// <summary>
        /// 101–103: immediate, aura and on-creation timings.
        /// </summary>
        Instant = 101,
        AuraCheck = 102,
        OnCreated = 103,
        /// <summary>
        /// 201–210: creatures entering or being summoned, filtered by side, terrain, tribe or
        /// element.
        /// </summary>
        BattleCry = 201,
        CreatureEnterBattleField = 202,
        OtherSelfCreatureEnterBattleField = 203,
        OtherEnemyCreatureEnterBattleField = 204,
        CreatureEnterOnThisTerrain = 205,
        CreaureSummonOnThisTerrain = 206,
        SpecifiedTribeCreatureEnterBattleField = 207,
        OtherSelfSpecifiedTribeCreatureEnterBattleField = 208,
        OtherEnemySpecifiedTribeCreatureEnterBattleField = 209,
        OtherSelfCreatureSummonedTerrainIsSpecifiedElement = 210,
        /// <summary>
        /// 301–307: turn start, turn end and battle start.
        /// </summary>
        SelfTurnStart = 301,
        SelfTurnEnd = 302,
        EnemyTurnStart = 303,
        EnemyTurnEnd = 304,
        TurnStart = 305,
        TurnEnd = 306,
        BattleStart = 307,
        /// <summary>
        /// 402–415: deaths and terrain destruction; 401 is not assigned.
        /// </summary>
        DeathRattle = 402,
        OtherSelfCreatureDied = 403,
        OtherEnemyCreatureDied = 404,
        OtherCreatureDied = 405,
        CreatureOnThisTerrainDied = 406,
        OtherSelfCreatureDiedWithoutArgsCardStatusId = 407,
        CreatureOnThisTerrainDiedWithoutArgsCardStatusId = 408,
        OtherSelfSpecifiedTribeCreatureDied = 409,
        OtherEnemySpecifiedTribeCreatureDied = 410,
        OtherSpecifiedTribeCreatureDied = 411,
        TerrainDestroy = 412,
        SelfTerrainDestroy = 413,
        EnemyTerrainDestroy = 414,
        OtherSelfCreatureDiedTerrainIsSpecifiedElement = 415,
        /// <summary>
        /// 501–503 are draws, 601–603 spell casting and 701–707 heals.
        /// </summary>
        DrawCard = 501,
        SelfDrawCard = 502,
        EnemyDrawCard = 503,
        CastingSpell = 601,
        SelfCastingSpell = 602,
        EnemyCastingSpell = 603,
        AnyoneHealed = 701,
        SelfAnyoneHealed = 702,
        EnemyAnyoneHealed = 703,
        SelfCreatureHealed = 704,
        EnemyCreatureHealed = 705,
        SelfPlayerHealed = 706,
        EnemyPlayerHealed = 707,
        /// <summary>
        /// 803–815: damage taken and dealt; 801, 802, 805 and 806 are not assigned.
        /// </summary>
        AnyPlayerDamaged = 803,
        SelfPlayerDamaged = 804,
        EnemyPlayerDamaged = 807,
        OwnDamage = 808,
        OtherCreatureDamaged = 809,
        OtherSelfCreatureDamaged = 810,
        OtherEnemyCreatureDamaged = 811,
        AnyCreatureDealDamage = 812,
        OwnCreatureDealDamage = 813,
        OwnCreatureDealDamageToEnemyPlayer = 814,
        OwnCreatureDealDamageToEnemyCreature = 815,
        /// <summary>
        /// 901–904 cover pre-attack and 1001–1006 terrain creation, followed by swap, move, mana,
        /// post-attack and return-to-hand bands up to 1502.
        /// </summary>
        AnyoneCreatutePreAttack = 901,
        SelfCreatutePreAttack = 902,
        EnemyCreatutePreAttack = 903,
        OwnPreAttack = 904,
        CreateTerrain = 1001,
        CreateSelfTerrain = 1002,
        CreateEnemyTerrain = 1003,
        CreateTerrainIsSpecifiedElement = 1004,
        CreateSelfTerrainIsSpecifiedElement = 1005,
        CreateEnemyTerrainIsSpecifiedElement = 1006,
        OnSwap = 1101,
        OnMove = 1201,
        OnIncreaseMana = 1301,
        OnIncreaseSelfMana = 1302,
        OnIncreaseEnemyMana = 1303,
        AnyoneCreatutePostAttack = 1401,
        OwnPostAttackIsWin = 1402,
        OtherSelfPostAttackIsWin = 1403,
        OnReturnCardToHand = 1501,
        OnReturnOtherCardToHand = 1502,
    }
}
