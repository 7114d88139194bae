using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Framework.GameComponent;
using Mana.Model.Card;
using Mana.Model.Mission;
using Mana.Scene.Mission.Manager;
using Mana.Service;
using Mana.Tests.Battle;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using Xunit;

namespace Mana.Tests.Services
{
    /// <summary>
    /// The mission check after a battle (BattleMissionCheckService, as the battle result sends it): the missions that
    /// count battles and what the player did in them move by the battle's mission log and are saved with the result.
    /// </summary>
    public class BattleMissionCheckTests
    {
        private static IDictionary _Mission(uint id, MissionConditionType condition, int num, string arg1)
        {
            return new Dictionary<string, object>
            {
                { "ID", (long)id }, { "MissionType", 1L }, { "MissionConditionType", (long)condition }, { "ConditionNum", (long)num },
                { "ConditionArg1", arg1 }, { "RewardItemType", (long)Mana.Model.Reward.RewardType.Dust }, { "RewardNum", 10L },
                { "ChildMissionIds", new List<object>() }, { "ScheduleId", 0L },
            };
        }

        [Fact]
        public void AfterABattle_BattleCountedMissionsMoveByItsLog_OtherBattleTypesDoNot()
        {
            BattleMasterData.NewStart();
            var battleInfo = BattleMasterData.CreateBattle(new[] { BattleMasterData.Bolt, BattleMasterData.Soldier }, new[] { BattleMasterData.Soldier }, 20);
            string battleType = ((int)battleInfo.Type).ToString();
            string otherBattleType = ((int)Mana.Model.Battle.BattleType.RankBattle).ToString();
            var missions = new ArrayList
            {
                _Mission(1, MissionConditionType.BattlePlay, 3, battleType),
                _Mission(2, MissionConditionType.BattlePlay, 3, otherBattleType),
                _Mission(3, MissionConditionType.CardUse, 2, BattleMasterData.Bolt.ToString()),
                _Mission(4, MissionConditionType.TotalDamage, 10, ""),
                _Mission(5, MissionConditionType.DamageAtOneBlow, 5, ""),
                _Mission(6, MissionConditionType.UnitDestroy, 1, ""),
            };
            // A new player whose initial missions are these six (the title saves them and the mission manager reads them).
            var masters = ServicesMasterData.Tables().Where(table => !(table is MissionMaster) && !(table is InitMissionMaster)).ToList();
            masters.Add(new MissionMaster(missions));
            masters.Add(new InitMissionMaster(new ArrayList(Enumerable.Range(1, 6).Select(id => (object)new Dictionary<string, object>
            {
                { "ID", (long)id }, { "MissionID", (long)id }, { "MissionStatus", 0L }, { "CurrentNum", 0L }, { "ResetsAt", "1970/01/01 00:00:00" },
            }).ToList())));
            ServerSession.NewPlayer(masters);

            // What the player did, as the battle's commands log it: Bolt twice and a Soldier, 3 and 2 damage to one
            // unit, 1 to the guardian; nothing destroyed.
            var log = battleInfo.BattleMissionLogModel;
            log.UseCard(CardInfo.Create(BattleMasterData.Bolt));
            log.UseCard(CardInfo.Create(BattleMasterData.Bolt));
            log.UseCard(CardInfo.Create(BattleMasterData.Soldier));
            log.AddDamageToUnit(101, 3);
            log.AddDamageToUnit(101, 2);
            log.AddDamageToGuardian(1);

            var tx = new StorableDaoTransaction();
            new BattleMissionCheckService().Check(battleInfo, true, tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
            ServicesMasterData.InitializeMissions();

            var progress = GameSingleton<MissionManager>.Instance.UserMissionCollection.Entities.ToDictionary(m => m.MissionID, m => m.CurrentNum);
            Assert.Equal(1, progress[1]);
            Assert.Equal(0, progress[2]);
            Assert.Equal(2, progress[3]);
            Assert.Equal(6, progress[4]);
            Assert.Equal(5, progress[5]);
            Assert.Equal(0, progress[6]);
            Assert.True(GameSingleton<MissionManager>.Instance.UserMissionCollection.Entities.Single(m => m.MissionID == 3).IsClear());
        }
    }
}
