// The battle scene for the start, the way tests/Mana.Tests/BattleScene stands it up (with the same BattleSceneFiller and BattleClipEvents): a CPU (story) battle from a
// scene parameter over a small card pool in the master data, the scene's objects made up where the scene file and
// its prefabs would hold them, the clips' animation events fired as the clips would, and the server clock running
// with the frames. The player's taps: the guardian power on the CPU's guardian, then turn end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mana.Dao.MasterData;
using Mana.GameComponent.Battle;
using Mana.GameComponent.Battle.Controller;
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

        private static readonly Assembly s_game = typeof(BattleUI).Assembly;

        /// <summary>
        /// Logs the player in, puts the card pool in the master data, hands the battle's parameter over and builds the
        /// scene; returns its root (active).
        /// </summary>
        public static GameObject Build()
        {
            SakashoServer.Login();
            var keys = TransactionSetting.PlayerClassFullNames.Select(name => name.Substring(name.LastIndexOf('.') + 1) + TransactionSetting.PlayerClassPrefix).ToArray();
            bool loaded = false;
            HeapManager.CreateLoadPlayerDataJob(keys, "LoadPlayerData").Subscribe(_ => { }, e => loaded = true, () => loaded = true);
            EngineLoop.RunUntil(() => loaded, 100);
            _PutCardPool();
            _WriteFieldCardArt();

            var keywords = SkillKeywordRepository.GetKeyToSkillKeywordModelMap();
            var guardianModel = GuardianRepository.GetRepository().CreateById(GuardianId);
            Func<Guardian> guardian = () => new Guardian(guardianModel, new BattleSkill(guardianModel.SkillId, keywords), null);
            uint[] playerDeck = Enumerable.Repeat(new[] { Footman, Ogre, Spark }, 6).SelectMany(cards => cards).ToArray();
            uint[] cpuDeck = Enumerable.Repeat(new[] { Footman, Footman, Ogre }, 6).SelectMany(cards => cards).ToArray();
            var param = new BattleSceneParam(BattleType.StoryBattle, PlayerId, CpuId, playerDeck, cpuDeck, guardian(), guardian(), 8, 3,
                "Player", "CPU", "", "", 1, 1, 7, 11, 0, 0, 0, 0, PlayerId, new Rate(0), new Rate(0));
            TeldaRel.Scene.SceneSwitchManager.SwitchToScene("Battle", "", param);

            var root = new GameObject("BattleRoot");
            root.SetActive(false);
            var machine = new GameObject("StateMachine");
            machine.transform.SetParent(root.transform);
            machine.AddComponent<ManaBattleStateMachine>();
            foreach (var stateType in s_game.GetTypes().Where(t => typeof(ManaState).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace == "Mana.GameComponent.Battle").OrderBy(t => t.Name))
            {
                machine.AddComponent(stateType);
            }
            new GameObject("BattleGameInfo").AddComponent<BattleGameInfo>().transform.SetParent(root.transform);
            var controller = new GameObject("BattleSceneController").AddComponent<BattleSceneController>();
            controller.transform.SetParent(root.transform);
            var filler = new BattleSceneFiller();
            filler.Fill(controller, 0);
            var uiObject = new GameObject("BattleUI");
            uiObject.AddComponent<RectTransform>();
            var ui = uiObject.AddComponent<BattleUI>();
            ui.transform.SetParent(root.transform);
            filler.Fill(ui, 0);
            filler.AddFieldCells(ui);
            root.AddComponent<BattleRoot>();
            Program.AddDebugMenu(root, "Battle");

            BattleClipEvents.Install();
            var clockStart = SakashoServer.Now;
            EngineLoop.BeforeUpdate += () => SakashoServer.Now = clockStart.AddSeconds(Time.time);
            EngineLoop.AfterUpdate += () => _PlayerTaps(controller);
            root.SetActive(true);
            return root;
        }

        private static uint s_actedTurn;

        /// <summary>On the player's turn, once the board is still: the guardian power on the CPU's guardian, then turn end.</summary>
        private static void _PlayerTaps(BattleSceneController controller)
        {
            var machine = UnityEngine.Object.FindObjectOfType<ManaBattleStateMachine>();
            var info = BattleGameInfo.Instance != null ? BattleGameInfo.Instance.GetBattleInfo() : null;
            if (machine == null || machine.CurrentState == null || machine.CurrentState.StateName != "main" || info == null || info.SelfUser == null)
            {
                return;
            }
            if (info.IsSelfTurn() && s_actedTurn != info.Turn && controller.ViewCommandCount() == 0)
            {
                s_actedTurn = info.Turn;
                Console.WriteLine("[frame " + Time.frameCount + "] turn " + info.Turn + ": player uses the guardian power on the CPU's guardian and ends the turn (life: player "
                    + info.SelfUser.GetCurrentLife() + ", CPU " + info.OpponentUser.GetCurrentLife() + ")");
                controller.UseGuardianPower(info.SelfUser.UserId, new BattleTargetInfo(info.SelfUser.UserId, info.OpponentUser.UserId));
                controller.TurnEnd(info.SelfUser.UserId, false);
            }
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
                + "; " + (!info.IsGameOver ? "no winner yet" : info.OpponentUser.IsDead() && !info.SelfUser.IsDead() ? "the player won" : info.SelfUser.IsDead() && !info.OpponentUser.IsDead() ? "the CPU won" : "a draw");
        }

        private static IDictionary _Row(params object[] keysAndValues)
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

        private static IDictionary _Target(long id, SkillTargetType type, SkillTargetSideType side, bool isUnit, bool isPlayer, SkillTargetNumType num, bool isCell = false)
        {
            return _Row("ID", id, "Type", (long)type, "Select", 0L, "Side", (long)side, "Place", 0L, "IsUnit", isUnit, "IsTerrain", false, "IsCell", isCell,
                "IsPlayer", isPlayer, "Num", (long)num, "Condition", "");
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
                _Target(3, SkillTargetType.OwnerFieldNoUnit, SkillTargetSideType.Owner, false, false, SkillTargetNumType.One, true),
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

        /// <summary>The field card atlas's pictures: blank, of the sizes it packs (the engine stand-in reads the header).</summary>
        private static void _WriteFieldCardArt()
        {
            foreach (var picture in new[] { new { Path = Path.Combine("FieldCard", "0.png.png"), Size = 128 }, new { Path = Path.Combine("FieldCard", "_alpha", "0.png.png"), Size = 64 } })
            {
                string path = Path.Combine(Resources.RootPath, picture.Path);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                var bytes = new List<byte> { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' };
                bytes.AddRange(new byte[] { 0, 0, (byte)(picture.Size >> 8), (byte)picture.Size, 0, 0, (byte)(picture.Size >> 8), (byte)picture.Size, 8, 6, 0, 0, 0, 0, 0, 0, 0 });
                File.WriteAllBytes(path, bytes.ToArray());
            }
        }
    }
}
