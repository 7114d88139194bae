using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Model.Deck;
using MIDEFEN.Repository;
using Mana.Tests.Services;
using Mana.Service;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Deck
{
    /// <summary>
    /// A small card pool in the master data, given to the server stand-in, and a new player whose first data (the
    /// init tables) owns some of it.
    /// </summary>
    public static class DeckMasterData
    {
        public const uint Alliance = 1;
        public const uint Guardian = 102;       // both among the guardians every new player may use
        public const uint OtherGuardian = 201;
        public const uint Soldier = 1010;       // unit, cost 1, at most 3 in a deck; 40 dust to make, 10 back
        public const uint Giant = 1020;         // unit, cost 3, at most 3 in a deck
        public const uint Legend = 1030;        // unit, cost 5, at most 1 in a deck
        public const uint GuardianOnly = 1040;  // unit only a deck of OtherGuardian may hold
        public const uint Recipe = 9001;        // Soldier x2, Giant x1
        /// <summary>Nine more units (cost 1, at most 3 in a deck): with three Soldiers, three of each make a full deck.</summary>
        public static readonly uint[] Fillers = { 1100, 1110, 1120, 1130, 1140, 1150, 1160, 1170, 1180 };

        private const uint _PowerSkillId = 5002;

        public const int SoldierBuy = 40;
        public const int SoldierSell = 10;

        /// <summary>
        /// The card pool's master tables, and the init tables a new player's first data is made of: these cards and
        /// decks (and the title every new player has).
        /// </summary>
        public static List<TeldaRel.Transaction.Dao> Tables(IDictionary<uint, int> cards, params UserDeck[] decks)
        {
            return new List<TeldaRel.Transaction.Dao>
            {
                new AllianceMaster(new ArrayList { Row(("ID", (long)Alliance)) }),
                new CardTribeMaster(new ArrayList { Row(("ID", 1L)) }),
                new ExpansionMaster(new ArrayList { Row(("ID", 2L), ("DisplayOrder", 1L), ("ReleaseDate", "2017/01/01 00:00:00")) }),
                new CardStatusMaster(new ArrayList
                {
                    Status(101, cost: 1, maxNum: 3, validGuardian: 0),
                    Status(102, cost: 3, maxNum: 3, validGuardian: 0),
                    Status(103, cost: 5, maxNum: 1, validGuardian: 0),
                    Status(104, cost: 2, maxNum: 3, validGuardian: OtherGuardian),
                    // The bonus card of the side attacking second in a battle (the guardian power's one damage).
                    Row(("ID", 171104L), ("AllianceId", (long)Alliance), ("Rarity", 1L), ("MaxNumInDeck", 3L), ("Power", 0L), ("Toughness", 0L),
                        ("Cost", 0L), ("Element", 0L), ("CardType", (long)CardType.Sorcery), ("TribeId", 1L), ("SkillId1", (long)_PowerSkillId)),
                }.Cast<object>().Concat(Fillers.Select(id => Status(id / 10, cost: 1, maxNum: 3, validGuardian: 0))).ToList()),
                new CardMaster(new ArrayList
                {
                    Card(Soldier, 101, SoldierBuy, SoldierSell), Card(Giant, 102, 100, 20), Card(Legend, 103, 400, 100), Card(GuardianOnly, 104, 40, 10),
                    Card(Mana.Model.Config.POST_ATTACKER_BONUS_CARD_ID, 171104, 0, 0),
                }.Cast<object>().Concat(Fillers.Select(id => Card(id, id / 10, 40, 10))).ToList()),
                new SkillMaster(new ArrayList
                {
                    Row(("ID", (long)_PowerSkillId), ("TimingType", (long)TimingType.Instant), ("SkillType1", (long)SkillType.DamageSkill), ("SkillArg1A", 1L),
                        ("SkillArg1B", 1L), ("TargetType1", (long)SkillTargetType.EnemyGuardian), ("ContinuousType1", 0L)),
                }),
                new SkillTargetMaster(new ArrayList
                {
                    Row(("ID", 1L), ("Type", (long)SkillTargetType.EnemyGuardian), ("Select", 0L), ("Side", (long)SkillTargetSideType.Enemy), ("Place", 0L),
                        ("IsUnit", false), ("IsTerrain", false), ("IsCell", false), ("IsPlayer", true), ("Num", (long)SkillTargetNumType.All), ("Condition", "")),
                    // Where a unit is played in a battle: an own cell with no unit.
                    Row(("ID", 2L), ("Type", (long)SkillTargetType.OwnerFieldNoUnit), ("Select", 0L), ("Side", (long)SkillTargetSideType.Owner), ("Place", 0L),
                        ("IsUnit", false), ("IsTerrain", false), ("IsCell", true), ("IsPlayer", false), ("Num", (long)SkillTargetNumType.One), ("Condition", "NoUnit")),
                }),
                new GuardianMaster(new ArrayList { GuardianRow(Guardian), GuardianRow(OtherGuardian) }),
                new DeckRecipeMaster(new ArrayList
                {
                    Row(("ID", (long)Recipe), ("CardStatusIds", new ArrayList { 101L, 101L, 102L }), ("AllianceId", (long)Alliance), ("GuardianId", (long)Guardian),
                        ("FeaturedCardId", (long)Soldier), ("LabelId1", 1L), ("LabelId2", 0L), ("LabelId3", 0L), ("UserType", 1L),
                        ("OpenedAt", "2017/01/01 00:00:00"), ("ClosedAt", "2099/01/01 00:00:00")),
                }),
                new DeckRecipeLabelMaster(new ArrayList { Row(("ID", 1L)) }),
                new TitleMaster(new ArrayList { Row(("ID", 1L), ("IsInitialUnlocked", true)) }),
                new InitCardPossessionMaster(new ArrayList(cards.Select((card, i) => (object)Row(("ID", (long)i + 1), ("CardId", (long)card.Key), ("Num", (long)card.Value))).ToList())),
                new InitDeckMaster(new ArrayList(decks.Select(deck => (object)Row(("ID", (long)deck.ID), ("AllianceId", (long)deck.AllianceId), ("GuardianId", (long)deck.GuardianId),
                    ("CardIds", deck.CardIdList.Select(id => (object)(long)id).ToList()))).ToList())),
            };
        }

        /// <summary>
        /// A new player through the title's steps, the server holding the card pool and the given tables: the first
        /// data gives the player these cards and decks (both guardians are among those every new player may use); the
        /// dust is then given as the game gives dust.
        /// </summary>
        public static void NewPlayer(IDictionary<uint, int> cards, int dust, IEnumerable<TeldaRel.Transaction.Dao> masters, params UserDeck[] decks)
        {
            ServerSession.NewPlayer(Tables(cards, decks).Concat(masters));
            if (dust > 0)
            {
                var tx = new StorableDaoTransaction();
                new UserProfileService().GiveDust(dust, tx);
                ServerSession.Wait(tx.Commit());
            }
        }

        /// <summary>A full deck (thirty cards): three Soldiers and three of each filler.</summary>
        public static List<uint> FullDeckCards()
        {
            return new[] { Soldier }.Concat(Fillers).SelectMany(id => Enumerable.Repeat(id, 3)).ToList();
        }

        /// <summary>
        /// The deck code web API the game asks (its address and key are master data).
        /// </summary>
        public static TeldaRel.Transaction.Dao DeckCodeApi(string url, string apiKey)
        {
            return new VariousMaster(new ArrayList
            {
                Row(("ID", 1L), ("Key", "DECK_CODE_API_URL_ANDROID"), ("Value", url)),
                Row(("ID", 2L), ("Key", "DECK_CODE_API_KEY"), ("Value", apiKey)),
            });
        }

        private static IDictionary Status(uint id, long cost, long maxNum, uint validGuardian)
        {
            return Row(("ID", (long)id), ("AllianceId", (long)Alliance), ("Rarity", 1L), ("MaxNumInDeck", maxNum), ("Power", 2L), ("Toughness", 2L),
                ("Cost", cost), ("Element", 0L), ("CardType", (long)CardType.Creature), ("TribeId", 1L), ("ValidDeckGuardianId", (long)validGuardian));
        }

        private static IDictionary Card(uint id, uint statusId, long buy, long sell)
        {
            return Row(("ID", (long)id), ("CardStatusId", (long)statusId), ("IsGolden", false), ("DustNumForBuy", buy), ("DustNumForSell", sell),
                ("ExpansionId", 2L), ("ReleaseDate", "2017/01/01 00:00:00"));
        }

        private static IDictionary GuardianRow(uint id)
        {
            var row = Row(("ID", (long)id), ("AllianceId", (long)Alliance), ("CharacterId", 1L), ("DisplayOrder", (long)id), ("IsPlayerAvailable", true),
                ("SkillId", (long)_PowerSkillId), ("WinMessageVoiceName", ""), ("LoseMessageVoiceName", ""));
            for (int i = 1; i <= 6; i++)
            {
                row["Chat" + i + "MessageVoiceName"] = "";
                row["AutoChat" + i + "MessageVoiceName"] = "";
            }
            return row;
        }
    }
}
