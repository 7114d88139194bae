/*
 * Command kinds numbered 0 to 49 without gaps; Undef is 0, so it is the default. Several kinds
 * come in Start and End pairs, namely UseCard (38, 39), Attack (40, 41) and UseGuardianPower (42,
 * 43). Pre steps exist for attack (5) and card use (13), and Multi variants sit beside single
 * kinds.
 */
namespace Mana.Model.Battle.Command
{
    public enum CommandType
    {
        Undef = 0,
        Die = 1,
        DrawCard = 2,
        DamageMulti = 3,
        DrainMulti = 4,
        PreAttack = 5,
        Attack = 6,
        AttackCancel = 7,
        DirectAttack = 8,
        ChangeLifeMulti = 9,
        ChangeMana = 10,
        ConsumeCardResource = 11,
        ConsumeCard = 12,
        PreUseCard = 13,
        UseCard = 14,
        AddMaxMana = 15,
        DeployMulti = 16,
        Summon = 17,
        UpdateBattleUserTriggerAbility = 18,
        UpdateUserCardTriggerAbility = 19,
        UpdateUserCardPassiveAbility = 20,
        Skill = 21,
        SubSkill = 22,
        AddCard = 23,
        AddExternalCard = 24,
        CheckLifeTimeAndExpireAbility = 25,
        UpdateTerrain = 26,
        CreateTerrain = 27,
        DestroyTerrain = 28,
        HealMulti = 29,
        MoveCreature = 30,
        ChangeCreature = 31,
        ReturnCardToHand = 32,
        TriggerOnBattleStart = 33,
        TriggerOnTurnStart = 34,
        TriggerOnTurnEnd = 35,
        SelfTurnStartUnlock = 36,
        SelfTurnEndLock = 37,
        UseCardStart = 38,
        UseCardEnd = 39,
        AttackStart = 40,
        AttackEnd = 41,
        UseGuardianPowerStart = 42,
        UseGuardianPowerEnd = 43,
        Swap = 44,
        RemoveCardFromDeck = 45,
        AwakeGuardian = 46,
        SetAwakeGuardianCount = 47,
        UpdateBattleUserPassiveAbility = 48,
        /// <summary>
        /// Deploy holds 49, far from DeployMulti at 16; appending new kinds from 50 upward keeps
        /// every existing number unchanged.
        /// </summary>
        Deploy = 49,
    }
}
