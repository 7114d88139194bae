using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Framework.Login.Process;
using Mana.Model.Card;
using Mana.Tests.Battle;
using TeldaRel.Transaction;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Services
{
    /// <summary>
    /// The master data the player services read, given to the game server stand-in, from which the title's master
    /// data step reads it: the battle tests' card pool with dust prices, titles, the initial deck, cards, title and
    /// missions, and one mission (save a deck).
    /// </summary>
    internal static class ServicesMasterData
    {
        public const int SoldierBuyDust = 40;
        public const int SoldierSellDust = 10;
        public const uint DeckSaveMissionId = 10;

        private static IDictionary Card(uint id, uint statusId, long buy, long sell)
        {
            return Row(("ID", (long)id), ("CardStatusId", (long)statusId), ("IsGolden", false), ("DustNumForBuy", buy), ("DustNumForSell", sell),
                ("ImageId", 0L), ("SummonAnimationId", 0L), ("FlavorTextVoiceId", 0L), ("ExpansionId", 0L), ("SerialId", 0L),
                ("ReleaseDate", "2017/01/01 00:00:00"), ("AttackVoiceName", ""), ("SummonVoiceName", ""), ("DeathVoiceName", ""));
        }

        /// <summary>
        /// The master tables: the battle tests' card pool (as BattleMasterData lays it out) with the cards' dust
        /// prices, and the tables above.
        /// </summary>
        public static List<TeldaRel.Transaction.Dao> Tables()
        {
            var tables = BattleMasterData.Tables().Where(table => !(table is CardMaster)).ToList();
            tables.Add(new CardMaster(new ArrayList
            {
                Card(BattleMasterData.Soldier, 101, SoldierBuyDust, SoldierSellDust),
                Card(BattleMasterData.Giant, 102, 100, 25),
                Card(BattleMasterData.Bolt, 201, 40, 10),
            }));
            tables.Add(new TitleMaster(new ArrayList { Row(("ID", 1L), ("IsInitialUnlocked", true)), Row(("ID", 2L), ("IsInitialUnlocked", false)) }));
            tables.Add(new InitTitleMaster(new ArrayList { Row(("ID", 1L), ("TitleId", 1L)) }));
            tables.Add(new InitDeckMaster(new ArrayList
            {
                Row(("ID", 1L), ("AllianceId", 1L), ("GuardianId", (long)BattleMasterData.GuardianId),
                    ("CardIds", new List<object> { (long)BattleMasterData.Soldier, (long)BattleMasterData.Soldier, (long)BattleMasterData.Giant })),
            }));
            tables.Add(new InitCardPossessionMaster(new ArrayList
            {
                Row(("ID", 1L), ("CardId", (long)BattleMasterData.Soldier), ("Num", 2L)),
                Row(("ID", 2L), ("CardId", (long)BattleMasterData.Giant), ("Num", 1L)),
            }));
            tables.Add(new ScheduleMaster(new ArrayList()));
            tables.Add(new MissionMaster(new ArrayList
            {
                Row(("ID", (long)DeckSaveMissionId), ("MissionType", 1L), ("MissionConditionType", (long)Mana.Model.Mission.MissionConditionType.DeckSave),
                    ("ConditionNum", 1L), ("RewardItemType", (long)Mana.Model.Reward.RewardType.Dust), ("RewardNum", 50L),
                    ("ChildMissionIds", new List<object>()), ("ScheduleId", 0L)),
            }));
            tables.Add(new InitMissionMaster(new ArrayList
            {
                Row(("ID", 1L), ("MissionID", (long)DeckSaveMissionId), ("MissionStatus", 0L), ("CurrentNum", 0L), ("ResetsAt", "1970/01/01 00:00:00")),
            }));
            return tables;
        }

        /// <summary>The tables given to the server stand-in and read by the title's master data step.</summary>
        public static void Load()
        {
            ServerSession.GiveMasters(Tables());
            ServerSession.LoadMasters();
        }

        /// <summary>
        /// The title's first data step again (a later start of the game): the player's data is kept, and the mission
        /// manager reads the player's missions.
        /// </summary>
        public static void InitializeMissions()
        {
            ServerSession.Wait(new InitializePlayerDataProcess().Execute());
        }
    }
}
