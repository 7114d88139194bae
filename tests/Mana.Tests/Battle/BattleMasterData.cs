using System.Collections;
using System.Collections.Generic;
using Mana.Dao.MasterData;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Repository;
using Mana.Repository.MasterData;
using Mana.Tests.Services;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Battle
{
    /// <summary>
    /// A small card pool in the master data, given to the server stand-in, from which the title's master data step reads
    /// it, and the two users of a battle built from the loaded master data the way the battle service does.
    /// </summary>
    public static class BattleMasterData
    {
        public const uint Soldier = 1010;   // unit, cost 1, 2/2
        public const uint Giant = 1020;     // unit, cost 3, 3/4
        public const uint Bolt = 2010;      // spell, cost 1: 2 damage to one enemy unit
        public const uint Rally = 2020;     // spell, cost 1: one own unit gets +1/+1
        public const uint Archer = 1030;    // unit, cost 3, 3/4: before it attacks, 2 damage to every enemy unit
        public const uint Drill = 2030;     // spell, cost 1: every own unit of power 2 or lower gets +1/+1
        public const uint Warcry = 2040;    // spell, cost 1: every own unit of tribe 3 gets +1/+1
        public const uint Quake = 2050;     // spell, cost 1: 1 damage to every cell of both fields
        public const uint Duelist = 1040;   // unit, cost 3, 3/4: before it attacks, fights every enemy unit
        public const uint GuardianId = 1;   // guardian power: 1 damage to the enemy guardian
        public const uint SelfUserId = 100;
        public const uint OpponentUserId = 200;

        private const uint _BoltSkillId = 5001;
        private const uint _PowerSkillId = 5002;
        private const uint _RallySkillId = 5003;
        private const uint _ArcherSkillId = 5004;
        private const uint _DrillSkillId = 5005;
        private const uint _WarcrySkillId = 5006;
        private const uint _QuakeSkillId = 5007;
        private const uint _DuelistSkillId = 5008;

        /// <summary>The card pool's master tables, as the server stand-in is given them.</summary>
        public static List<TeldaRel.Transaction.Dao> Tables()
        {
            return new List<TeldaRel.Transaction.Dao>
            {
                new AllianceMaster(new ArrayList { Row(("ID", 1L)) }),
                new CardTribeMaster(new ArrayList { Row(("ID", 1L)), Row(("ID", 3L)) }),
                new SkillKeywordMaster(new ArrayList()),
                new CardStatusMaster(new ArrayList
                {
                    Status(101, CardType.Creature, cost: 1, power: 2, toughness: 2, skillId: 0),
                    Status(102, CardType.Creature, cost: 3, power: 3, toughness: 4, skillId: 0),
                    Status(201, CardType.Sorcery, cost: 1, power: 0, toughness: 0, skillId: _BoltSkillId),
                    Status(202, CardType.Sorcery, cost: 1, power: 0, toughness: 0, skillId: _RallySkillId),
                    Status(103, CardType.Creature, cost: 3, power: 3, toughness: 4, skillId: _ArcherSkillId, tribeId: 3),
                    Status(203, CardType.Sorcery, cost: 1, power: 0, toughness: 0, skillId: _DrillSkillId),
                    Status(204, CardType.Sorcery, cost: 1, power: 0, toughness: 0, skillId: _WarcrySkillId),
                    Status(205, CardType.Sorcery, cost: 1, power: 0, toughness: 0, skillId: _QuakeSkillId),
                    Status(104, CardType.Creature, cost: 3, power: 3, toughness: 4, skillId: _DuelistSkillId),
                }),
                new CardMaster(new ArrayList
                {
                    Card(Soldier, 101), Card(Giant, 102), Card(Bolt, 201), Card(Rally, 202), Card(Archer, 103), Card(Drill, 203), Card(Warcry, 204), Card(Quake, 205), Card(Duelist, 104),
                }),
                new SkillMaster(new ArrayList
                {
                    Skill(_BoltSkillId, TimingType.Instant, SkillType.DamageSkill, 2, SkillTargetType.EnemyUnit),
                    Skill(_PowerSkillId, TimingType.Instant, SkillType.DamageSkill, 1, SkillTargetType.EnemyGuardian),
                    Skill(_RallySkillId, TimingType.Instant, SkillType.ChangeParameter, 1, SkillTargetType.OwnerUnit, continuous: ContinuousType.Eternal),
                    Skill(_ArcherSkillId, TimingType.OwnPreAttack, SkillType.DamageSkill, 2, SkillTargetType.AllEnemyUnit),
                    Skill(_DrillSkillId, TimingType.Instant, SkillType.ChangeParameter, 1, SkillTargetType.AllOwnerUnitAtkLow2, continuous: ContinuousType.Eternal),
                    Skill(_WarcrySkillId, TimingType.Instant, SkillType.ChangeParameter, 1, SkillTargetType.AllOwnerUnitByTribe3, continuous: ContinuousType.Eternal),
                    Skill(_QuakeSkillId, TimingType.Instant, SkillType.DamageSkill, 1, SkillTargetType.BothField),
                    Skill(_DuelistSkillId, TimingType.OwnPreAttack, SkillType.FightSkill, 0, SkillTargetType.AllEnemyUnit),
                }),
                new SkillTargetMaster(new ArrayList
                {
                    Target(1, SkillTargetType.EnemyUnit, SkillTargetSideType.Enemy, isUnit: true, isPlayer: false, num: SkillTargetNumType.One),
                    Target(2, SkillTargetType.EnemyGuardian, SkillTargetSideType.Enemy, isUnit: false, isPlayer: true, num: SkillTargetNumType.All),
                    Target(4, SkillTargetType.OwnerUnit, SkillTargetSideType.Owner, isUnit: true, isPlayer: false, num: SkillTargetNumType.One),
                    Target(3, SkillTargetType.OwnerFieldNoUnit, SkillTargetSideType.Owner, isUnit: false, isPlayer: false, num: SkillTargetNumType.One, isCell: true, condition: "NoUnit"),
                    Target(5, SkillTargetType.AllEnemyUnit, SkillTargetSideType.Enemy, isUnit: true, isPlayer: false, num: SkillTargetNumType.All),
                    Target(6, SkillTargetType.AllOwnerUnitAtkLow2, SkillTargetSideType.Owner, isUnit: true, isPlayer: false, num: SkillTargetNumType.All, condition: "AtkLow", arg1: 2),
                    Target(7, SkillTargetType.AllOwnerUnitByTribe3, SkillTargetSideType.Owner, isUnit: true, isPlayer: false, num: SkillTargetNumType.All, condition: "ByTribe", arg1: 3),
                    Target(8, SkillTargetType.BothField, SkillTargetSideType.Both, isUnit: true, isPlayer: false, num: SkillTargetNumType.All, isCell: true),
                }),
                new GuardianMaster(new ArrayList { Guardian(GuardianId, _PowerSkillId) }),
                new CpuFeatureMaster(new ArrayList
                {
                    Row(("ID", 1L), ("PlayerLifeCoefficient", -10L), ("CpuLifeCoefficient", 10L), ("PlayerBoardUnitNumCoefficient", -5L),
                        ("CpuBoardUnitNumCoefficient", 5L), ("PlayerBoardTotalStatsCoefficient", -2L), ("CpuBoardTotalStatsCoefficient", 2L)),
                }),
            };
        }

        /// <summary>
        /// The card pool given to the server stand-in (beside what it holds already) and read by the title's master data
        /// step again, as a later start of the game reads it.
        /// </summary>
        public static void Load()
        {
            ServerSession.GiveMasters(Tables());
            ServerSession.LoadMasters();
        }

        /// <summary>
        /// A new start of the game whose server holds the card pool, read by the title's master data step; no player
        /// (the rules engine needs none).
        /// </summary>
        public static void NewStart()
        {
            ServerSession.NewStart();
            Load();
        }

        /// <summary>
        /// A battle between two users with these decks (drawn in order), self attacking first, from the master data the
        /// title's step loaded.
        /// </summary>
        public static BattleInfo CreateBattle(uint[] selfDeck, uint[] opponentDeck, int life)
        {
            var self = _CreateUser(SelfUserId, 1, selfDeck, life);
            var opponent = _CreateUser(OpponentUserId, 2, opponentDeck, life);
            var initParam = BattleInitParam.CreateSimpleBattleInitParam(self, opponent, self.Side);
            var battleInfo = new BattleInfo();
            battleInfo.InitializeBattleDataByBattleInitParam(initParam);
            return battleInfo;
        }

        private static BattleUser _CreateUser(uint userId, int sideIndex, uint[] deck, int life)
        {
            var keywords = SkillKeywordRepository.GetKeyToSkillKeywordModelMap();
            var user = BattleUser.Create(userId, new Side(sideIndex, userId), new System.Random(7), new Dictionary<BattleUser.OptionalParams, object>
            {
                { BattleUser.OptionalParams.InitialLife, life },
                { BattleUser.OptionalParams.KeyToSkillKeywordModelMap, keywords },
            });
            var guardianModel = GuardianRepository.GetRepository().CreateById(GuardianId);
            user.SetGuardian(new Guardian(guardianModel, new BattleSkill(guardianModel.SkillId, keywords), null));
            user.InitializeLibrary(deck);
            return user;
        }

        private static IDictionary Status(uint id, CardType cardType, long cost, long power, long toughness, uint skillId, long tribeId = 1)
        {
            return Row(("ID", (long)id), ("AllianceId", 1L), ("Rarity", 1L), ("MaxNumInDeck", 3L), ("Power", power), ("Toughness", toughness),
                ("Cost", cost), ("Element", 0L), ("CardType", (long)cardType), ("TribeId", tribeId), ("SkillId1", (long)skillId));
        }

        private static IDictionary Card(uint id, uint statusId)
        {
            return Row(("ID", (long)id), ("CardStatusId", (long)statusId), ("IsGolden", false), ("ReleaseDate", "2017/01/01 00:00:00"));
        }

        private static IDictionary Skill(uint id, TimingType timing, SkillType skillType, long value, SkillTargetType target, ContinuousType continuous = ContinuousType.None)
        {
            return Row(("ID", (long)id), ("TimingType", (long)timing), ("SkillType1", (long)skillType), ("SkillArg1A", value), ("SkillArg1B", value),
                ("SkillArg1C", value), ("SkillArg1D", value), ("TargetType1", (long)target), ("ContinuousType1", (long)continuous));
        }

        private static IDictionary Target(uint id, SkillTargetType type, SkillTargetSideType side, bool isUnit, bool isPlayer, SkillTargetNumType num, bool isCell = false,
            string condition = "", long arg1 = 0)
        {
            return Row(("ID", (long)id), ("Type", (long)type), ("Select", 0L), ("Side", (long)side), ("Place", 0L), ("IsUnit", isUnit),
                ("IsTerrain", false), ("IsCell", isCell), ("IsPlayer", isPlayer), ("Num", (long)num), ("Condition", condition), ("Arg1", arg1));
        }

        private static IDictionary Guardian(uint id, uint skillId)
        {
            var row = Row(("ID", (long)id), ("AllianceId", 1L), ("CharacterId", 1L), ("DisplayOrder", 1L), ("IsPlayerAvailable", true),
                ("SkillId", (long)skillId));
            foreach (var name in new[] { "WinMessageVoiceName", "LoseMessageVoiceName" })
            {
                row[name] = "";
            }
            for (int i = 1; i <= 6; i++)
            {
                row["Chat" + i + "MessageVoiceName"] = "";
                row["AutoChat" + i + "MessageVoiceName"] = "";
            }
            return row;
        }
    }
}
