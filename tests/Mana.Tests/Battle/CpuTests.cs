using Mana.Model.Battle;
using Mana.Model.Battle.CPU;
using Mana.Model.Card;
using Mana.Repository.MasterData;
using Xunit;
using static Mana.Tests.Battle.BattleMasterData;

namespace Mana.Tests.Battle
{
    /// <summary>
    /// The CPU plays the opponent's turn: it thinks with the evaluation AI (its feature from the master data) and
    /// its moves go through BattleLogic as the CPU battle mode sends them.
    /// </summary>
    [Collection("Battle")]
    public class CpuTests
    {
        /// <summary>A new start of the game: the card pool on the server stand-in, read by the title's master data step.</summary>
        public CpuTests()
        {
            BattleMasterData.NewStart();
        }

        [Fact]
        public void Cpu_PlaysACardAndEndsItsTurn()
        {
            var battleInfo = CreateBattle(new[] { Soldier, Soldier, Soldier }, new[] { Soldier, Giant, Soldier }, life: 10);
            var logic = new BattleLogic(battleInfo);
            logic.DrawCard(SelfUserId, SelfUserId, 2);
            logic.DrawCard(OpponentUserId, OpponentUserId, 2);
            logic.TurnStart(SelfUserId, SelfUserId);
            logic.TurnEnd(SelfUserId, false);
            logic.TurnStart(OpponentUserId, OpponentUserId);

            var cpu = battleInfo.OpponentUser;
            _PlayCpuTurn(battleInfo, logic, new EvaluationFunctionAILogic(new CpuFeatureRepository().CreateById(1)));

            // With one mana the Soldier is the only card it can pay for; the search has it on the field, then ends.
            Assert.True(battleInfo.AttackingSide.IsBattleStateMainEnd);
            Assert.Single(cpu.GetCreatureUserCards());
            Assert.Equal(Soldier, cpu.GetCreatureUserCards()[0].CardInfo.ID);
            Assert.Equal(0, cpu.CurrentMana);
            Assert.Equal(2, cpu.CardInfoListInHand.Count);
        }

        [Fact]
        public void Cpu_WithAWinningAttack_MakesIt()
        {
            // The player, at 2 life, passes its turns; the CPU's Soldier may attack on its second turn, a card still in hand.
            var battleInfo = CreateBattle(new[] { Soldier, Soldier, Soldier }, new[] { Soldier, Soldier, Soldier }, life: 2);
            var logic = new BattleLogic(battleInfo);
            var ai = new EvaluationFunctionAILogic(new CpuFeatureRepository().CreateById(1));
            for (int turn = 0; turn < 2 && !battleInfo.IsGameOver; turn++)
            {
                logic.TurnStart(SelfUserId, SelfUserId);
                logic.TurnEnd(SelfUserId, false);
                logic.TurnStart(OpponentUserId, OpponentUserId);
                _PlayCpuTurn(battleInfo, logic, ai);
            }

            Assert.Equal(4u, battleInfo.Turn);
            Assert.True(battleInfo.SelfUser.IsDead());
            Assert.False(battleInfo.OpponentUser.IsDead());
            Assert.True(battleInfo.SelfUser.IsRemainingCardInLibrary());
        }

        /// <summary>The CPU's turn: the AI thinks and its move goes through the rules, until the turn or the battle ends.</summary>
        private static void _PlayCpuTurn(BattleInfo battleInfo, BattleLogic logic, EvaluationFunctionAILogic ai)
        {
            var cpu = battleInfo.OpponentUser;
            ai.TurnStart();
            for (int step = 0; step < 5 && !battleInfo.AttackingSide.IsBattleStateMainEnd && !battleInfo.IsGameOver; step++)
            {
                CPUActionInfo action = ai.Think(battleInfo);
                switch (action.CpuAction)
                {
                    case CPUAction.UseCard:
                        Assert.Null(logic.ValidateUseCard(0, cpu.UserId, action.UseCardInfo, action.DropBattleTargetInfo));
                        logic.UseCard(battleInfo.GetSequentialCardID(cpu.UserId), cpu.UserId, action.UseCardInfo, action.DropBattleTargetInfo, action.ChoiceBattleTargetInfo);
                        break;
                    case CPUAction.Attack:
                        logic.Attack(cpu.UserId, action.AttackerFieldIndex, action.DropBattleTargetInfo);
                        break;
                    case CPUAction.UseGuardianPower:
                        logic.UseGuardianPower(cpu.UserId, cpu.GuardianPowerSkill, action.DropBattleTargetInfo);
                        break;
                    case CPUAction.TurnEnd:
                        logic.TurnEnd(cpu.UserId, false);
                        break;
                }
                ai.OnActionEnded();
            }
        }
    }
}
