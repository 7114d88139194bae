using Mana.Library;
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
            var ai = new EvaluationFunctionAILogic(new CpuFeatureRepository().CreateById(1));
            ai.TurnStart();
            for (int step = 0; step < 5 && !battleInfo.AttackingSide.IsBattleStateMainEnd; step++)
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

            // With one mana the Soldier is the only card it can pay for; the search has it on the field, then ends.
            Assert.True(battleInfo.AttackingSide.IsBattleStateMainEnd);
            Assert.Single(cpu.GetCreatureUserCards());
            Assert.Equal(Soldier, cpu.GetCreatureUserCards()[0].CardInfo.ID);
            Assert.Equal(0, cpu.CurrentMana);
            Assert.Equal(2, cpu.CardInfoListInHand.Count);
        }

        [Fact]
        public void DryRun_OnACopyOfTheBattle_ATriggeredFightUsesTheCopiedUnit()
        {
            var battleInfo = CreateBattle(new[] { Soldier, Soldier }, new[] { Soldier, Soldier }, life: 10);
            var logic = new BattleLogic(battleInfo);
            logic.TurnStart(SelfUserId, SelfUserId);
            logic.TurnEnd(SelfUserId, false);
            logic.TurnStart(OpponentUserId, OpponentUserId);
            var duelist = UserCard.CreateByCardInfo(OpponentUserId, 2900, CardInfo.Create(Duelist), OpponentUserId, 0, battleInfo);
            battleInfo.OpponentUser.DeployCreature(duelist, battleInfo);
            duelist.IncrementElapsedTurnNum();
            var giant = UserCard.CreateByCardInfo(SelfUserId, 1900, CardInfo.Create(Giant), SelfUserId, 0, battleInfo);
            battleInfo.SelfUser.DeployCreature(giant, battleInfo);

            // As the CPU's search tries a move: on a copy of the battle, Rally on the Duelist, then its attack.
            var copy = battleInfo.DeepClone(new CloneCache());
            var dryRun = new BattleLogicForDryRun(null);
            dryRun.SetBattleInfo(copy);
            copy.OpponentUser.AddCardToHand(CardInfo.Create(Rally));
            dryRun.UseCard(3000, OpponentUserId, CardInfo.Create(Rally), new BattleTargetInfo(OpponentUserId, new TargetFieldArea(0, OpponentUserId)));
            dryRun.Attack(OpponentUserId, 0, null);

            // The copied Duelist (4/5 now) fights the copied Giant (3/4) with its own power; the battle itself is untouched.
            Assert.Null(copy.SelfUser.GetCreatureUserCardByFieldIndex(0));
            Assert.Equal(2u, copy.OpponentUser.GetCreatureUserCardByFieldIndex(0).GetCurrentLife());
            Assert.Equal(4u, giant.GetCurrentLife());
            Assert.Equal(4u, duelist.GetCurrentLife());
        }
    }
}
