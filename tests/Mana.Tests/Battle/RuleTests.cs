using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.ActiveCondition;
using Mana.Model.Card;
using Xunit;
using static Mana.Tests.Battle.BattleMasterData;

namespace Mana.Tests.Battle
{
    /// <summary>
    /// The rules the battle rests on: damage in combat, skill targets, activation conditions and the validators.
    /// </summary>
    [Collection("Battle")]
    public class RuleTests
    {
        /// <summary>A new start of the game: the card pool on the server stand-in, read by the title's master data step.</summary>
        public RuleTests()
        {
            BattleMasterData.NewStart();
        }

        /// <summary>
        /// A battle on self's first turn, with a Giant that may attack on self's front left cell and the opponent's
        /// Soldier across from it (the opponent's front right cell).
        /// </summary>
        private static (BattleInfo, BattleLogic) FacingUnits()
        {
            var battleInfo = CreateBattle(new[] { Soldier, Giant, Soldier }, new[] { Soldier, Soldier }, life: 10);
            var logic = new BattleLogic(battleInfo);
            logic.DrawCard(SelfUserId, SelfUserId, 1);
            logic.TurnStart(SelfUserId, SelfUserId);
            var giant = UserCard.CreateByCardInfo(SelfUserId, 1900, CardInfo.Create(Giant), SelfUserId, 0, battleInfo);
            battleInfo.SelfUser.DeployCreature(giant, battleInfo);
            giant.IncrementElapsedTurnNum();
            var soldier = UserCard.CreateByCardInfo(OpponentUserId, 2900, CardInfo.Create(Soldier), OpponentUserId, 2, battleInfo);
            battleInfo.OpponentUser.DeployCreature(soldier, battleInfo);
            return (battleInfo, logic);
        }

        [Fact]
        public void Damage_UnitsInOneLineTradeBlows_TheDeadLeaveTheField()
        {
            var (battleInfo, logic) = FacingUnits();

            logic.Attack(SelfUserId, 0, null);

            // The Giant (3/4) meets the Soldier (2/2) in its line: both deal their power at once.
            var giant = battleInfo.SelfUser.GetCreatureUserCardByFieldIndex(0);
            Assert.Equal(2u, giant.GetCurrentLife());
            Assert.Null(battleInfo.OpponentUser.GetCreatureUserCardByFieldIndex(2));
            Assert.Equal(10u, battleInfo.OpponentUser.GetCurrentLife());
            // An attack is used up.
            Assert.Equal("ALREADY_ATTACKED", logic.Attack(SelfUserId, 0, null).Single().name);
        }

        [Fact]
        public void Attack_DefenderKilledByAPreAttackAbility_TheAttackIsCancelled()
        {
            var (battleInfo, logic) = FacingUnits();
            var archer = UserCard.CreateByCardInfo(SelfUserId, 1901, CardInfo.Create(Archer), SelfUserId, 1, battleInfo);
            battleInfo.SelfUser.DeployCreature(archer, battleInfo);
            archer.IncrementElapsedTurnNum();
            var soldier = UserCard.CreateByCardInfo(OpponentUserId, 2901, CardInfo.Create(Soldier), OpponentUserId, 1, battleInfo);
            battleInfo.OpponentUser.DeployCreature(soldier, battleInfo);

            // The Archer's ability kills the Soldier in its line before the blows: no attack, no damage back.
            var names = logic.Attack(SelfUserId, 1, null).Select(result => result.name).ToList();

            Assert.Contains("AttackCancel", names);
            Assert.DoesNotContain("Attack", names);
            Assert.Equal(4u, archer.GetCurrentLife());
            Assert.Null(battleInfo.OpponentUser.GetCreatureUserCardByFieldIndex(1));
            Assert.Equal(10u, battleInfo.OpponentUser.GetCurrentLife());
        }

        [Fact]
        public void SkillTarget_OneEnemyUnit_AcceptsOnlyAnEnemyUnit()
        {
            var (battleInfo, _) = FacingUnits();
            var target = SkillTargetFactory.Build(SkillTargetType.EnemyUnit);

            Assert.True(target.UserSelectTargetValidate(battleInfo, Cell(OpponentUserId, 2)).IsValid);
            Assert.False(target.UserSelectTargetValidate(battleInfo, Cell(SelfUserId, 0)).IsValid);
            Assert.False(target.UserSelectTargetValidate(battleInfo, Cell(OpponentUserId, 0)).IsValid);
            Assert.False(target.UserSelectTargetValidate(battleInfo, new BattleTargetInfo(SelfUserId, OpponentUserId)).IsValid);
        }

        [Fact]
        public void SkillTarget_OneOwnUnit_TheUnitGetsTheSpellsAbility()
        {
            var (battleInfo, logic) = FacingUnits();
            battleInfo.SelfUser.AddCardToHand(CardInfo.Create(Rally));

            // Dropped on the enemy Soldier, the spell finds no own unit there and changes nothing.
            logic.UseCard(1904, SelfUserId, CardInfo.Create(Rally), Cell(OpponentUserId, 2));
            Assert.Equal(2u, battleInfo.OpponentUser.GetCreatureUserCardByFieldIndex(2).GetCurrentPower());

            battleInfo.SelfUser.AddCardToHand(CardInfo.Create(Rally));
            battleInfo.SelfUser.IncreaseMaxMana(1);
            battleInfo.SelfUser.IncreaseMana(1);
            logic.UseCard(1905, SelfUserId, CardInfo.Create(Rally), Cell(SelfUserId, 0));
            var giant = battleInfo.SelfUser.GetCreatureUserCardByFieldIndex(0);
            Assert.Equal(4u, giant.GetCurrentPower());
            Assert.Equal(5u, giant.GetCurrentLife());
        }

        [Fact]
        public void ActivationCondition_GuardianLife_HoldsOnceTheOpponentIsLow()
        {
            var (battleInfo, _) = FacingUnits();
            // Opponent's guardian, life 3 or less.
            var condition = new GuardianLifeCondition(SelfUserId, battleInfo, new List<int> { 2, 3, 1 });
            Assert.False(condition.SatisfiesCondition());

            battleInfo.OpponentUser.ApplyDamage(7);
            Assert.True(condition.SatisfiesCondition());
            // The same condition from the opponent's side looks at self's guardian.
            Assert.False(new GuardianLifeCondition(OpponentUserId, battleInfo, new List<int> { 2, 3, 1 }).SatisfiesCondition());
        }

        [Fact]
        public void Validators_RefuseWhatTheRulesForbid()
        {
            var (battleInfo, logic) = FacingUnits();
            var self = battleInfo.SelfUser;

            // One mana does not pay for the Giant: the use is refused and nothing changes.
            var refused = logic.ValidateUseCard(1901, SelfUserId, CardInfo.Create(Giant), Cell(SelfUserId, 1));
            Assert.Equal("BATTLE_SCENE_NOT_ENOUGH_MANA_FOR_USE", refused.Single().name);
            Assert.Equal("BATTLE_SCENE_NOT_ENOUGH_MANA_FOR_USE", logic.UseCard(1901, SelfUserId, CardInfo.Create(Giant), Cell(SelfUserId, 1)).Single().name);
            Assert.Equal(1, self.CurrentMana);
            Assert.Null(self.GetCreatureUserCardByFieldIndex(1));

            // A Soldier just played may not attack yet.
            logic.UseCard(1902, SelfUserId, CardInfo.Create(Soldier), Cell(SelfUserId, 1));
            Assert.Equal("CANT_ATTACK_BY_SUMMONING_SICKNESS", logic.Attack(SelfUserId, 1, null).Single().name);

            // Nothing is played on the other user's turn.
            logic.TurnEnd(SelfUserId, false);
            Assert.Equal("BATTLE_SCENE_NOT_YOUR_TURN", logic.ValidateUseCard(1903, SelfUserId, CardInfo.Create(Soldier), Cell(SelfUserId, 2)).Single().name);
        }

        [Fact]
        public void UseCard_OnAnOccupiedCell_IsRefusedAndChangesNothing()
        {
            var (battleInfo, logic) = FacingUnits();
            var self = battleInfo.SelfUser;
            int handCount = self.CardInfoListInHand.Count;

            var refused = logic.UseCard(1910, SelfUserId, CardInfo.Create(Soldier), Cell(SelfUserId, 0));

            Assert.Equal("BATTLE_SCENE_INVALID_PLACE_FOR_SORCERY", refused.Single().name);
            Assert.Equal(1, self.CurrentMana);
            Assert.Equal(handCount, self.CardInfoListInHand.Count);
            Assert.Equal(Giant, self.GetCreatureUserCardByFieldIndex(0).CardInfo.ID);
            // An empty cell takes it.
            logic.UseCard(1911, SelfUserId, CardInfo.Create(Soldier), Cell(SelfUserId, 4));
            Assert.Equal(Soldier, self.GetCreatureUserCardByFieldIndex(4).CardInfo.ID);
        }

        [Fact]
        public void TargetConditions_AtkLowAndByTribe_PickOnlyTheUnitsTheyName()
        {
            var (battleInfo, logic) = FacingUnits();
            var self = battleInfo.SelfUser;
            var soldier = UserCard.CreateByCardInfo(SelfUserId, 1920, CardInfo.Create(Soldier), SelfUserId, 1, battleInfo);
            self.DeployCreature(soldier, battleInfo);
            var archer = UserCard.CreateByCardInfo(SelfUserId, 1921, CardInfo.Create(Archer), SelfUserId, 2, battleInfo);
            self.DeployCreature(archer, battleInfo);
            self.IncreaseMaxMana(1);
            self.IncreaseMana(1);

            // Power 2 or lower: the Soldier, not the Giant nor the Archer (3).
            logic.UseCard(1922, SelfUserId, CardInfo.Create(Drill), Cell(SelfUserId, 1));
            Assert.Equal(3u, soldier.GetCurrentPower());
            Assert.Equal(3u, self.GetCreatureUserCardByFieldIndex(0).GetCurrentPower());
            // Tribe 3: the Archer alone.
            logic.UseCard(1923, SelfUserId, CardInfo.Create(Warcry), Cell(SelfUserId, 2));
            Assert.Equal(4u, archer.GetCurrentPower());
            Assert.Equal(3u, soldier.GetCurrentPower());
            Assert.Equal(0, self.CurrentMana);
        }

        [Fact]
        public void Damage_EveryCellOfBothFields_HitsTheUnitsAndPassesOverTheEmptyCells()
        {
            var (battleInfo, logic) = FacingUnits();
            battleInfo.SelfUser.AddCardToHand(CardInfo.Create(Quake));

            logic.UseCard(1930, SelfUserId, CardInfo.Create(Quake), Cell(SelfUserId, 1));

            // The Giant (3/4) and the Soldier (2/2) take 1 each; the other cells hold no unit.
            Assert.Equal(3u, battleInfo.SelfUser.GetCreatureUserCardByFieldIndex(0).GetCurrentLife());
            Assert.Equal(1u, battleInfo.OpponentUser.GetCreatureUserCardByFieldIndex(2).GetCurrentLife());
            Assert.Equal(0, battleInfo.SelfUser.CurrentMana);
        }

        private static BattleTargetInfo Cell(uint sideUserId, uint fieldIndex)
        {
            return new BattleTargetInfo(SelfUserId, new TargetFieldArea(fieldIndex, sideUserId));
        }
    }
}
