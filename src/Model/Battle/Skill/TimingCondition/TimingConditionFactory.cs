/*
 * Chooses the trigger condition for a trigger ability from its skill's timing type and passes it
 * the skill's timing argument list plus the life model the event concerns. The timing info is cast
 * to the concrete type that timing fires with, so the caller must pass matching info; a mismatched
 * type throws InvalidCastException. Creature-died timings read the died model or its below
 * terrain. Creature-enter timings read the entering model or its below terrain, and
 * terrain-creation timings read the new terrain. Timing types not listed get NoneTimingCondition,
 * which always passes.
 */
using Mana.Model.Battle.Skill.TimingInfo;
using Mana.Model.Card.Ability;

namespace Mana.Model.Battle.Skill.TimingCondition
{
    public class TimingConditionFactory
    {
        public TimingConditionFactory()
        {
        }

        public static ITimingCondition Build(TriggerAbilityBase triggerAbility, ITimingInfo timingInfo)
        {
            switch (triggerAbility.Skill.timingType)
            {
                // For these death timings the listed card status ids exclude cards rather than
                // select them.
                case TimingType.OtherSelfCreatureDiedWithoutArgsCardStatusId:
                case TimingType.CreatureOnThisTerrainDiedWithoutArgsCardStatusId:
                    return new WithoutArgsCardStatusIdTimingCondition(triggerAbility.Skill.timingArgList, ((OnDieTimingInfo)timingInfo).DiedLifeModel);
                case TimingType.SpecifiedTribeCreatureEnterBattleField:
                case TimingType.OtherSelfSpecifiedTribeCreatureEnterBattleField:
                case TimingType.OtherEnemySpecifiedTribeCreatureEnterBattleField:
                    return new IsSpecifiedTribeTimingCondition(triggerAbility.Skill.timingArgList, ((CreatureOnEnterBattleFieldTimingInfo)timingInfo).EnterBattleFieldLifeModel);
                case TimingType.OtherSelfSpecifiedTribeCreatureDied:
                case TimingType.OtherEnemySpecifiedTribeCreatureDied:
                case TimingType.OtherSpecifiedTribeCreatureDied:
                    return new IsSpecifiedTribeTimingCondition(triggerAbility.Skill.timingArgList, ((OnDieTimingInfo)timingInfo).DiedLifeModel);
                // Entering own creatures are filtered by cost rather than by tribe.
                case TimingType.OtherSelfCreatureEnterBattleField:
                    return new IsAnyCostEqualTimingCondition(triggerAbility.Skill.timingArgList, ((CreatureOnEnterBattleFieldTimingInfo)timingInfo).EnterBattleFieldLifeModel);
                // Element timings check the terrain under the creature, not the creature itself.
                case TimingType.OtherSelfCreatureSummonedTerrainIsSpecifiedElement:
                    return new IsSpecifiedElementTimingCondition(triggerAbility.Skill.timingArgList, ((CreatureOnEnterBattleFieldTimingInfo)timingInfo).BelowTerrain);
                case TimingType.OtherSelfCreatureDiedTerrainIsSpecifiedElement:
                    return new IsSpecifiedElementTimingCondition(triggerAbility.Skill.timingArgList, ((OnDieTimingInfo)timingInfo).BelowTerrain);
                case TimingType.CreateTerrainIsSpecifiedElement:
                case TimingType.CreateSelfTerrainIsSpecifiedElement:
                case TimingType.CreateEnemyTerrainIsSpecifiedElement:
                    return new IsSpecifiedElementTimingCondition(triggerAbility.Skill.timingArgList, ((TerrainOnEnterBattleFieldTimingInfo)timingInfo).EnterBattleFieldLifeModel);
                default:
                    return new NoneTimingCondition();
            }
        }
    }
}
