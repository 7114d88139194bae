// The battle for the start: a CPU (story) battle from a scene parameter over a small card pool in the master data,
// handed over by a scene switch and built by Program.BuildScene (start/Scenes/Battle.cs), for a player signed in with
// a new player's first data. The player's taps: cards dropped from hand, unit attacks, the guardian power on the CPU's
// guardian, turn end, then the result modal.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Battle;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Hand;
using Mana.Framework.GameComponent;
using Mana.Framework.Login;
using Mana.Framework.Login.Process;
using Mana.Framework.UI;
using Mana.GameComponent.Common;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Model.SceneParameter;
using Mana.Repository;
using Mana.Repository.MasterData;
using Mana.Scene;
using TeldaRel.Transaction;
using UniRx;
using UnityEngine;

namespace Mana.Start
{
    internal static class BattleStart
    {
        private const uint Footman = 1010;   // unit, cost 1, 2/2
        private const uint Ogre = 1020;      // unit, cost 3, 3/4
        private const uint Spark = 2010;     // spell, cost 1: 2 damage to an enemy unit
        private const uint BonusCard = 1711040;  // the second attacker's bonus card
        private const uint GuardianId = 1;   // guardian power: 1 damage to the enemy guardian
        private const uint PlayerId = 100;
        private const uint CpuId = 200;

        /// <summary>
        /// Signs a player in with the first data the title gives a new player, puts the card pool in the master data,
        /// hands the battle's parameter over as the scene switch does and builds the scene as the start builds any
        /// scene (Program.BuildScene); returns its root (active).
        /// </summary>
        public static GameObject Build()
        {
            _Wait(GameSingleton<LoginManager>.Instance.ExecuteLogin(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter));
            _PutCardPool();
            _PutNewPlayerData();
            // The login's own step for a player without data: the first data and the missions, read by the mission manager.
            _Wait(new InitializePlayerDataProcess().Execute());

            var keywords = SkillKeywordRepository.GetKeyToSkillKeywordModelMap();
            var guardianModel = GuardianRepository.GetRepository().CreateById(GuardianId);
            Func<Guardian> guardian = () => new Guardian(guardianModel, new BattleSkill(guardianModel.SkillId, keywords), null);
            uint[] playerDeck = Enumerable.Repeat(new[] { Footman, Ogre, Spark }, 6).SelectMany(cards => cards).ToArray();
            uint[] cpuDeck = Enumerable.Repeat(new[] { Footman, Footman, Ogre }, 6).SelectMany(cards => cards).ToArray();
            var param = new BattleSceneParam(BattleType.StoryBattle, PlayerId, CpuId, playerDeck, cpuDeck, guardian(), guardian(), 8, 3,
                "Player", "CPU", "", "", 1, 1, 7, 11, 0, 0, 0, 0, PlayerId, new Rate(0), new Rate(0));
            TeldaRel.Scene.SceneSwitchManager.SwitchToScene("Battle", "", param);

            GameObject root = Program.BuildScene("Battle");
            var controller = root.GetComponentInChildren<BattleSceneController>(true);
            EngineLoop.AfterUpdate += () => _PlayerTaps(controller);
            return root;
        }

        /// <summary>Runs frames until the step ends (a server answer comes on a later frame).</summary>
        private static void _Wait(IObservable<Unit> step)
        {
            bool done = false;
            step.Subscribe(_ => { }, e => done = true, () => done = true);
            EngineLoop.RunUntil(() => done, 100);
        }

        /// <summary>What a new player's first data is made from (titles, the first deck and cards).</summary>
        private static void _PutNewPlayerData()
        {
            HeapManager.Put(new TitleMaster(new ArrayList { _Row("ID", 1L, "IsInitialUnlocked", true) }).CloneRaw());
            HeapManager.Put(new InitTitleMaster(new ArrayList { _Row("ID", 1L, "TitleId", 1L) }).CloneRaw());
            HeapManager.Put(new InitDeckMaster(new ArrayList
            {
                _Row("ID", 1L, "AllianceId", 1L, "GuardianId", (long)GuardianId, "CardIds", new List<object> { (long)Footman, (long)Footman, (long)Ogre }),
            }).CloneRaw());
            HeapManager.Put(new InitCardPossessionMaster(new ArrayList { _Row("ID", 1L, "CardId", (long)Footman, "Num", 2L), _Row("ID", 2L, "CardId", (long)Ogre, "Num", 1L) }).CloneRaw());
        }

        private static uint s_actedTurn;
        private static ManaState s_lastState;
        private static bool s_ownMain;
        private static bool s_resultTapped;

        /// <summary>
        /// In the player's own main state, once the board is still, one tap a frame as the screen's handlers take them: a
        /// unit's attack, a card from hand dropped on the first cell that takes it, the guardian power on the CPU's
        /// guardian, then turn end.
        /// </summary>
        private static void _PlayerTaps(BattleSceneController controller)
        {
            var machine = UnityEngine.Object.FindObjectOfType<ManaBattleStateMachine>();
            var info = BattleGameInfo.Instance != null ? BattleGameInfo.Instance.GetBattleInfo() : null;
            if (machine == null || machine.CurrentState == null || info == null || info.SelfUser == null)
            {
                return;
            }
            // The result modal's screen tap once it is open; the result flow then saves the result and shows the mode's modal.
            var resultModal = UnityEngine.Object.FindObjectOfType<Mana.GameComponent.Battle.UI.Result.BattleResultModal>();
            if (machine.CurrentState.StateName == "result" && resultModal != null && resultModal.IsOpen && !s_resultTapped)
            {
                s_resultTapped = true;
                Console.WriteLine("[frame " + Time.frameCount + "] player taps the result modal");
                resultModal.OnScreenClick();
                return;
            }
            if (machine.CurrentState != s_lastState)
            {
                s_lastState = machine.CurrentState;
                // A main state is the player's own when it begins on the player's turn.
                s_ownMain = s_lastState.StateName == "main" && info.IsSelfTurn();
            }
            if (!s_ownMain || s_lastState.StateName != "main" || s_actedTurn == info.Turn || controller.ViewCommandCount() != 0)
            {
                return;
            }
            var ui = UnityEngine.Object.FindObjectOfType<BattleUI>();
            var fields = ui.GetFieldCardController();
            var self = info.SelfUser;
            string life = " (life: player " + self.GetCurrentLife() + ", CPU " + info.OpponentUser.GetCurrentLife() + ")";
            var attacker = fields.GetFieldCardListByUser(true).FirstOrDefault(card => card.GetUserCard().CanAttack());
            if (attacker != null)
            {
                Console.WriteLine("[frame " + Time.frameCount + "] turn " + info.Turn + ": player's " + attacker.GetUserCard().CardInfo.ID + " attacks" + life);
                fields.OnAttack(attacker);
                return;
            }
            var hand = ui.GetHandCardController();
            foreach (var card in hand.GetHandCardListByUserId(self.UserId).OfType<SelfHandCard>().Where(card => card.GetCardInfo().IsCreature() && self.HasEnoughManaForUse(card.GetCardInfo())))
            {
                for (uint cell = 0; cell < Mana.Model.Config.FIELD_CARD_NUM; cell++)
                {
                    if (hand.OnDropped(card, fields.GetFieldCellByUserAndFieldIndex(true, cell)))
                    {
                        Console.WriteLine("[frame " + Time.frameCount + "] turn " + info.Turn + ": player drops " + card.GetCardId() + " on cell " + cell + life);
                        return;
                    }
                }
            }
            s_actedTurn = info.Turn;
            Console.WriteLine("[frame " + Time.frameCount + "] turn " + info.Turn + ": player uses the guardian power on the CPU's guardian and ends the turn" + life);
            controller.UseGuardianPower(self.UserId, new BattleTargetInfo(self.UserId, info.OpponentUser.UserId));
            controller.TurnEnd(self.UserId, false);
        }

        /// <summary>The battle as the rules engine left it, for the start's last lines.</summary>
        public static string Outcome()
        {
            var info = BattleGameInfo.Instance != null ? BattleGameInfo.Instance.GetBattleInfo() : null;
            if (info == null || info.SelfUser == null)
            {
                return "no battle";
            }
            return "turn " + info.Turn + ", game over: " + info.IsGameOver + "; life: player " + info.SelfUser.GetCurrentLife() + ", CPU " + info.OpponentUser.GetCurrentLife()
                + "; " + (!info.IsGameOver ? "no winner yet" : info.OpponentUser.IsDead() && !info.SelfUser.IsDead() ? "the player won" : info.SelfUser.IsDead() && !info.OpponentUser.IsDead() ? "the CPU won" : "a draw")
                + "; story result modal open: " + (UnityEngine.Object.FindObjectOfType<Mana.GameComponent.Battle.UI.Result.StoryBattleResultModal>() != null)
                + "; " + _SavedResult();
        }

        /// <summary>The player's last battle time as the server keeps it (read again, as a later start would).</summary>
        private static string _SavedResult()
        {
            _Wait(new LoadPlayerDataProcess().Execute());
            var profile = new Mana.Repository.PlayerData.UserProfileRepository().CreateSingleOrDefault();
            return "last battle saved on the server: " + (profile == null || string.IsNullOrEmpty(profile.LastBattleDateTime) ? "none" : profile.LastBattleDateTime);
        }

        private static Dictionary<string, object> _Row(params object[] keysAndValues)
        {
            var row = new Dictionary<string, object>();
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                row[(string)keysAndValues[i]] = keysAndValues[i + 1];
            }
            return row;
        }

        private static IDictionary _Status(long id, CardType cardType, long cost, long power, long toughness, long skillId)
        {
            return _Row("ID", id, "AllianceId", 1L, "Rarity", 1L, "MaxNumInDeck", 3L, "Power", power, "Toughness", toughness, "Cost", cost, "Element", 0L,
                "CardType", (long)cardType, "TribeId", 1L, "SkillId1", skillId);
        }

        private static IDictionary _Card(long id, long statusId)
        {
            return _Row("ID", id, "CardStatusId", statusId, "IsGolden", false, "ReleaseDate", "2017/01/01 00:00:00");
        }

        private static IDictionary _Skill(long id, SkillType skillType, long value, SkillTargetType target)
        {
            return _Row("ID", id, "TimingType", (long)TimingType.Instant, "SkillType1", (long)skillType, "SkillArg1A", value, "SkillArg1B", value, "SkillArg1C", value,
                "SkillArg1D", value, "TargetType1", (long)target, "ContinuousType1", (long)ContinuousType.None);
        }

        private static IDictionary _Target(long id, SkillTargetType type, SkillTargetSideType side, bool isUnit, bool isPlayer, SkillTargetNumType num, bool isCell = false, string condition = "")
        {
            return _Row("ID", id, "Type", (long)type, "Select", 0L, "Side", (long)side, "Place", 0L, "IsUnit", isUnit, "IsTerrain", false, "IsCell", isCell,
                "IsPlayer", isPlayer, "Num", (long)num, "Condition", condition);
        }

        /// <summary>The card pool, as the master data download would leave it on the heap.</summary>
        private static void _PutCardPool()
        {
            HeapManager.Put(new AllianceMaster(new ArrayList { _Row("ID", 1L) }).CloneRaw());
            HeapManager.Put(new CardTribeMaster(new ArrayList { _Row("ID", 1L) }).CloneRaw());
            HeapManager.Put(new SkillKeywordMaster(new ArrayList()).CloneRaw());
            HeapManager.Put(new CardStatusMaster(new ArrayList
            {
                _Status(101, CardType.Creature, 1, 2, 2, 0), _Status(102, CardType.Creature, 3, 3, 4, 0),
                _Status(201, CardType.Sorcery, 1, 0, 0, 5001), _Status(171104, CardType.Sorcery, 0, 0, 0, 5002),
            }).CloneRaw());
            HeapManager.Put(new CardMaster(new ArrayList { _Card(Footman, 101), _Card(Ogre, 102), _Card(Spark, 201), _Card(BonusCard, 171104) }).CloneRaw());
            HeapManager.Put(new SkillMaster(new ArrayList
            {
                _Skill(5001, SkillType.DamageSkill, 2, SkillTargetType.EnemyUnit), _Skill(5002, SkillType.DamageSkill, 1, SkillTargetType.EnemyGuardian),
            }).CloneRaw());
            HeapManager.Put(new SkillTargetMaster(new ArrayList
            {
                _Target(1, SkillTargetType.EnemyUnit, SkillTargetSideType.Enemy, true, false, SkillTargetNumType.One),
                _Target(2, SkillTargetType.EnemyGuardian, SkillTargetSideType.Enemy, false, true, SkillTargetNumType.All),
                // Where a unit card is put: an empty cell of the owner's field.
                _Target(3, SkillTargetType.OwnerFieldNoUnit, SkillTargetSideType.Owner, false, false, SkillTargetNumType.One, true, "NoUnit"),
            }).CloneRaw());
            var guardian = _Row("ID", (long)GuardianId, "AllianceId", 1L, "CharacterId", 1L, "DisplayOrder", 1L, "IsPlayerAvailable", true, "SkillId", 5002L,
                "WinMessageVoiceName", "", "LoseMessageVoiceName", "");
            for (int i = 1; i <= 6; i++)
            {
                guardian["Chat" + i + "MessageVoiceName"] = "";
                guardian["AutoChat" + i + "MessageVoiceName"] = "";
            }
            HeapManager.Put(new GuardianMaster(new ArrayList { guardian }).CloneRaw());
            HeapManager.Put(new CpuFeatureMaster(new ArrayList
            {
                _Row("ID", 1L, "PlayerLifeCoefficient", -10L, "CpuLifeCoefficient", 10L, "PlayerBoardUnitNumCoefficient", -5L, "CpuBoardUnitNumCoefficient", 5L,
                    "PlayerBoardTotalStatsCoefficient", -2L, "CpuBoardTotalStatsCoefficient", 2L),
            }).CloneRaw());
            CardInfoRepository.CacheClear();
            CardInfo.SetCardInfoRepository(new CardInfoRepository());
        }
    }
}
