using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Card;
using Xunit;
using static Mana.Tests.Battle.BattleMasterData;

namespace Mana.Tests.Battle
{
    /// <summary>
    /// A battle played through BattleLogic as the battle scene drives it, with decks from the master data.
    /// </summary>
    [Collection("Battle")]
    public class BattleTests
    {
        /// <summary>A new start of the game: the card pool on the server stand-in, read by the title's master data step.</summary>
        public BattleTests()
        {
            BattleMasterData.NewStart();
        }

        [Fact]
        public void Battle_PlayedThroughTheRules_EndsWithTheOpponentDead()
        {
            var battleInfo = CreateBattle(new[] { Soldier, Bolt, Soldier, Soldier, Soldier }, new[] { Soldier, Soldier, Soldier, Soldier, Soldier }, life: 5);
            var logic = new BattleLogic(battleInfo);
            var self = battleInfo.SelfUser;
            var opponent = battleInfo.OpponentUser;
            logic.DrawCard(SelfUserId, SelfUserId, 2);
            logic.DrawCard(OpponentUserId, OpponentUserId, 2);

            // Turn 1 (self): one mana; a Soldier goes to the front left cell.
            logic.TurnStart(SelfUserId, SelfUserId);
            Assert.Equal(1, self.CurrentMana);
            Assert.Equal(3, self.CardInfoListInHand.Count);
            Assert.Null(logic.ValidateUseCard(0, SelfUserId, CardInfo.Create(Soldier), Cell(SelfUserId, 0)));
            logic.UseCard(1001, SelfUserId, CardInfo.Create(Soldier), Cell(SelfUserId, 0));
            Assert.Equal(0, self.CurrentMana);
            Assert.Equal(2u, self.GetCreatureUserCardByFieldIndex(0).GetCurrentPower());
            logic.TurnEnd(SelfUserId, false);

            // Turn 2 (opponent): its Soldier goes to its front left cell, which faces self's right column.
            logic.TurnStart(OpponentUserId, OpponentUserId);
            Assert.Equal(2u, battleInfo.Turn);
            logic.UseCard(2001, OpponentUserId, CardInfo.Create(Soldier), Cell(OpponentUserId, 0));
            logic.TurnEnd(OpponentUserId, false);

            // Turn 3 (self): nothing stands in the Soldier's line, so it hits the guardian; the Bolt kills the
            // opponent's Soldier; the guardian power (two mana) waits for the next turn.
            logic.TurnStart(SelfUserId, SelfUserId);
            Assert.Equal(2, self.CurrentMana);
            logic.Attack(SelfUserId, 0, null);
            Assert.Equal(3u, opponent.GetCurrentLife());
            logic.UseCard(1002, SelfUserId, CardInfo.Create(Bolt), Cell(SelfUserId, 0, OpponentUserId));
            Assert.Null(opponent.GetCreatureUserCardByFieldIndex(0));
            Assert.Equal(1, self.CurrentMana);
            logic.TurnEnd(SelfUserId, false);

            logic.TurnStart(OpponentUserId, OpponentUserId);
            logic.TurnEnd(OpponentUserId, false);

            // Turn 5 (self): the Soldier and the guardian power bring the opponent to 0.
            logic.TurnStart(SelfUserId, SelfUserId);
            logic.Attack(SelfUserId, 0, null);
            Assert.Equal(1u, opponent.GetCurrentLife());
            Assert.False(battleInfo.IsGameOver);
            logic.UseGuardianPower(SelfUserId, self.GuardianPowerSkill, new BattleTargetInfo(SelfUserId, OpponentUserId));

            Assert.True(battleInfo.IsGameOver);
            Assert.True(opponent.IsDead());
            Assert.False(self.IsDead());
            Assert.Equal(5u, self.GetCurrentLife());
        }

        private static BattleTargetInfo Cell(uint actionUserId, uint fieldIndex, uint sideUserId = 0)
        {
            return new BattleTargetInfo(actionUserId, new TargetFieldArea(fieldIndex, sideUserId == 0 ? actionUserId : sideUserId));
        }
    }
}
