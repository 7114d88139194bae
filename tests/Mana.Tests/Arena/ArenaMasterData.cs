using System.Collections;
using System.Collections.Generic;
using Mana.Dao.MasterData;
using Mana.Model.Arena;
using Mana.Model.Card;
using Mana.Tests.Battle;
using Mana.Tests.Services;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Arena
{
    /// <summary>
    /// The master data the arena screens read, given to the server stand-in beside the services' tables: the battle tests' card pool
    /// (alliance 1, rarity 1, released in 2017) and the second attacker's bonus card, three cards each of alliances 2 and 3 (a pick offers three different cards); a hero of each alliance that players may pick
    /// (the choice offers three alliances) and one that they may not; the pick weights (every pick draws rarity 1).
    /// </summary>
    internal static class ArenaMasterData
    {
        public static readonly uint[] Heroes = { 101, 201, 301 };
        public const uint NotAvailableHero = 102;

        /// <summary>The cards a hero of this alliance draws from.</summary>
        public static uint[] CardsOfAlliance(uint allianceId)
        {
            switch (allianceId)
            {
                case 1: return new[] { BattleMasterData.Soldier, BattleMasterData.Giant, BattleMasterData.Bolt, BattleMasterData.Rally };
                case 2: return new uint[] { 2110, 2120, 2130 };
                default: return new uint[] { 3110, 3120, 3130 };
            }
        }

        private const uint _PowerSkillId = 5002;

        private static IDictionary Status(uint id, long allianceId, CardType cardType, long cost, long power, long toughness, long skillId)
        {
            return Row(("ID", (long)id), ("AllianceId", allianceId), ("Rarity", 1L), ("MaxNumInDeck", 3L), ("Power", power), ("Toughness", toughness),
                ("Cost", cost), ("Element", 0L), ("CardType", (long)cardType), ("TribeId", 1L), ("SkillId1", skillId));
        }

        private static IDictionary Card(uint id, uint statusId)
        {
            return Row(("ID", (long)id), ("CardStatusId", (long)statusId), ("IsGolden", false), ("ReleaseDate", "2017/01/01 00:00:00"));
        }

        private static IDictionary Hero(uint id, long allianceId, bool isPlayerAvailable)
        {
            var row = Row(("ID", (long)id), ("AllianceId", allianceId), ("CharacterId", (long)id), ("DisplayOrder", (long)id),
                ("IsPlayerAvailable", isPlayerAvailable), ("SkillId", (long)_PowerSkillId), ("WinMessageVoiceName", ""), ("LoseMessageVoiceName", ""));
            for (int i = 1; i <= 6; i++)
            {
                row["Chat" + i + "MessageVoiceName"] = "";
                row["AutoChat" + i + "MessageVoiceName"] = "";
            }
            return row;
        }

        /// <summary>The tables above given to the server stand-in and read by the title's master data step.</summary>
        public static void Load()
        {
            ServerSession.GiveMasters(new TeldaRel.Transaction.Dao[]
            {
                new AllianceMaster(new ArrayList { Row(("ID", 1L)), Row(("ID", 2L)), Row(("ID", 3L)) }),
                new CardStatusMaster(new ArrayList
                {
                    Status(101, 1, CardType.Creature, 1, 2, 2, 0),
                    Status(102, 1, CardType.Creature, 3, 3, 4, 0),
                    Status(201, 1, CardType.Sorcery, 1, 0, 0, 5001),
                    Status(202, 1, CardType.Sorcery, 1, 0, 0, 5003),
                    Status(211, 2, CardType.Creature, 2, 2, 3, 0), Status(212, 2, CardType.Creature, 3, 3, 3, 0), Status(213, 2, CardType.Creature, 4, 4, 4, 0),
                    Status(311, 3, CardType.Creature, 2, 3, 2, 0), Status(312, 3, CardType.Creature, 3, 3, 3, 0), Status(313, 3, CardType.Creature, 4, 4, 4, 0),
                }),
                new CardMaster(new ArrayList
                {
                    Card(BattleMasterData.Soldier, 101), Card(BattleMasterData.Giant, 102), Card(BattleMasterData.Bolt, 201),
                    Card(BattleMasterData.Rally, 202),
                    // The bonus card of the side attacking second (a bolt; not a normal card, so no pick offers it).
                    Card(Mana.Tests.BattleScene.BattleScene.BonusCardId, 201),
                    Card(2110, 211), Card(2120, 212), Card(2130, 213), Card(3110, 311), Card(3120, 312), Card(3130, 313),
                }),
                new GuardianMaster(new ArrayList
                {
                    Hero(BattleMasterData.GuardianId, 1, false), Hero(Heroes[0], 1, true), Hero(Heroes[1], 2, true), Hero(Heroes[2], 3, true),
                    Hero(NotAvailableHero, 1, false),
                }),
                new ArenaPickGuardianWeightMaster(new ArrayList
                {
                    Row(("ID", (long)Heroes[0]), ("Weight", 10L)), Row(("ID", (long)Heroes[1]), ("Weight", 10L)), Row(("ID", (long)Heroes[2]), ("Weight", 10L)),
                }),
                new ArenaPickCardRarityWeightMaster(new ArrayList
                {
                    Row(("ID", 1L), ("PickCount", 0L), ("Rarity1", 100L), ("Rarity2", 0L), ("Rarity3", 0L), ("Rarity4", 0L), ("Rarity5", 0L)),
                }),
                new ArenaPickCardWeightMaster(new ArrayList()),
                new ArenaVariousMaster(new ArrayList
                {
                    Row(("ID", 1L), ("Type", (long)ArenaVariousType.PickRatioSpellCard), ("Value1", "1.0")),
                }),
            });
            ServerSession.LoadMasters();
        }
    }
}
