using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Framework.RealtimeNetwork;
using Mana.GameComponent.Battle;
using Mana.GameComponent.BattleNetwork;
using Mana.GameComponent.Casual.Controller;
using Mana.GameComponent.Casual.UI.PrivateMatch;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Library;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.Card;
using Mana.Model.Battle.Skill;
using Mana.Model.Deck;
using Mana.Model.PlayerData;
using Mana.Model.SceneParameter;
using Mana.Repository.PlayerData;
using Mana.Service;
using Mana.Start;
using Mana.Tests.Deck;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using UnityEngine;
using Object = UnityEngine.Object;
using Mana.Scene;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.BattleScene
{
    /// <summary>
    /// A VS battle over the realtime stand-in: a private match made on two devices' casual scenes (two connections in
    /// one process), the battle scene built by the start from the parameter the second device's switch hands over, in
    /// its network mode. The process holds one battle scene, so the first device plays its side as a second connection
    /// speaking the battle's protocol: its own rules engine from its own switch's parameter, its commands sent by the
    /// game's BattleMessageHandler, the battle scene's commands received as RPCs and applied to its rules engine.
    /// </summary>
    [Collection("Battle")]
    public class VsNetworkTests : System.IDisposable
    {
        private const uint _HostUserId = 1001;
        private const uint _GuestUserId = 1002;

        public void Dispose()
        {
            s_views.Clear();
            // The rank match season open now and the casual tables would reach other scenes.
            foreach (var table in new[] { typeof(MultiplayServerMaster), typeof(VariousMaster), typeof(RankMaster), typeof(RankMatchMaster), typeof(PvpCpuMaster), typeof(BattleBackgroundMaster) })
            {
                HeapManager.Remove(table.FullName);
            }
            PhotonServer.Reset();
            TeldaRel.Scene.SceneSwitchManager.GetParameterAndDelete();
        }

        [Fact]
        public void PrivateMatch_PlayedOverTheRealtimeStandIn_BothSidesAgreeOnTheResult()
        {
            _NewPlayer();
            // The first device's switch to the battle keeps its parameter (its side is played below); the second's
            // builds the battle scene as the start builds it.
            BattleSceneParam firstParam = null;
            List<GameObject> hidden = null;
            UnityEngine.SceneManagement.SceneManager.SceneLoader = name =>
            {
                if (name != "BattleScene")
                {
                    Program.BuildScene(name);
                }
                else if (firstParam == null)
                {
                    firstParam = (BattleSceneParam)TeldaRel.Scene.SceneSwitchManager.GetParameterAndDelete();
                }
                else
                {
                    // Until its network mode has found its network object, the first device's is out of sight.
                    hidden = _Hide(s_second = firstParam.SelfUserId == _HostUserId ? s_guest : s_host);
                    Program.BuildScene("Battle");
                }
            };

            // The host: private match, the deck, create room; the guest: private match, the deck, the room's number.
            var host = _CasualScene(s_host = new PhotonClient(), _HostUserId);
            _ChooseDeck(host, s_host).ClickRoomCreateButton();
            EngineLoop.RunFrames(10);
            var guest = _CasualScene(s_guest = new PhotonClient(), _GuestUserId);
            var roomWindow = _ChooseDeck(guest, s_guest);
            roomWindow.ClickRoomJoinButton();
            roomWindow.GetComponentsInChildren<UnityEngine.UI.InputField>(true).First().text = PhotonServer.Rooms.Single().name;
            roomWindow.ClickRoomNumberEnd();
            EngineLoop.RunUntil(() => Object.FindObjectOfType<BattleRoot>() != null, 120);
            Assert.True(firstParam != null && Object.FindObjectOfType<BattleRoot>() != null, "no battle: " + _Errors());
            Assert.Equal(BattleType.PrivateBattle, firstParam.Type);

            // The battle scene in its network mode; then the other device's side, whose messages the matching held back
            // (its queue paused at the match) until its battle message handler takes them.
            var scene = BattleScene.Find();
            EngineLoop.RunUntil(() => scene.SceneController.BattleMode != null, 60);
            hidden.ForEach(view => view.SetActive(true));
            Assert.IsType<BattleModeVS>(scene.SceneController.BattleMode);
            var other = _OnDevice(s_second == s_host ? s_guest : s_host, () => OtherDevice.Join(firstParam, scene.StateMachine.PreviousPhaseToNextPhaseMap));

            EngineLoop.AfterUpdate += () =>
            {
                PhotonNetwork.Client = s_second;
                scene.PlayerTap();
                // The result modal's screen tap, once it is open.
                var modal = Object.FindObjectOfType<Mana.GameComponent.Battle.UI.Result.BattleResultModal>();
                if (modal != null && modal.IsOpen)
                {
                    modal.OnScreenClick();
                }
            };
            EngineLoop.RunUntil(() => scene.StateName == "result", 4000);

            var battle = scene.BattleInfo;
            Assert.True(scene.StateName == "result", "stopped in " + scene.StateName + " at turn " + battle.Turn + ": " + _Errors());
            Assert.True(battle.IsGameOver && other.Info.IsGameOver);
            Assert.Equal(battle.SelfUser.IsDead(), other.Info.OpponentUser.IsDead());
            Assert.Equal(battle.OpponentUser.IsDead(), other.Info.SelfUser.IsDead());
            Assert.Equal(battle.SelfUser.GetCurrentLife(), other.Info.OpponentUser.GetCurrentLife());
            Assert.Equal(battle.OpponentUser.GetCurrentLife(), other.Info.SelfUser.GetCurrentLife());
            Assert.True(battle.SelfUser.IsDead() != battle.OpponentUser.IsDead());
            // The result flow runs on and the network mode closes: the battle scene's device leaves the room.
            EngineLoop.RunUntil(() => !s_second.connected, 600);
            Assert.False(s_second.connected);
            Assert.Equal(1, PhotonServer.Rooms.Single().playerCount);
            // The private match's result modal (its helper's own) opens.
            EngineLoop.RunUntil(() => Object.FindObjectOfType<Mana.GameComponent.Battle.UI.Result.PrivateBattleResultModal>() != null, 600);
            Assert.NotNull(Object.FindObjectOfType<Mana.GameComponent.Battle.UI.Result.PrivateBattleResultModal>());
            Assert.True(EngineLoop.Exceptions.Count == 0, _Errors());
        }

        private static PhotonClient s_host;
        private static PhotonClient s_guest;
        private static PhotonClient s_second;
        private static readonly Dictionary<PhotonClient, GameObject> s_views = new Dictionary<PhotonClient, GameObject>();

        /// <summary>
        /// The other device's side of the battle: its rules engine (the battle info of its own switch's parameter),
        /// the battle states' rules steps phase by phase, each waiting phase ended by both devices' go-ahead; its own
        /// turns (the guardian power while it has the mana, then turn end) and its go-aheads sent by the game's
        /// BattleMessageHandler over its connection; the battle scene's commands received on its network object.
        /// </summary>
        private sealed class OtherDevice : MonoBehaviour
        {
            private BattleLogic _logic;
            private BattleMessageHandler _sender;
            private Dictionary<string, string> _nextPhase;
            private string _phase = "init";
            private bool _waiting;
            private int _mainFrames;
            private int _sent;
            private int _received;


            public BattleInfo Info
            {
                get { return _logic.BattleInfo; }
            }

            public static OtherDevice Join(BattleSceneParam param, Dictionary<string, string> nextPhase)
            {
                var network = NetworkFactory.Create(new NetworkFactory.Config { ApplicationId = "casual-app" });
                var device = Object.FindObjectsOfType<PhotonView>().Single().gameObject.AddComponent<OtherDevice>();
                device._sender = new GameObject("BattleMessages").AddComponent<BattleMessageHandler>();
                device._sender.Init(network);
                var info = new BattleInfo();
                info.InitializeBattleDataByBattleInitParam(new BattleInitParamService().CreateBattleInitParam(param));
                device._logic = new BattleLogic(info);
                device._nextPhase = nextPhase;
                return device;
            }

            private void Update()
            {
                if (Info.IsGameOver || (_waiting && _received < _sent))
                {
                    return;
                }
                if (_waiting)
                {
                    _waiting = false;
                    _phase = _nextPhase[_phase];
                    _Enter();
                }
                if (_phase == "ending")
                {
                    // The ending state goes on to the next turn's beginning itself, without waiting.
                    _phase = "beginning";
                    _Enter();
                }
                if (_Step())
                {
                    _waiting = true;
                    _sent++;
                    _sender.EnableGotoNextPhase();
                }
            }

            /// <summary>What the battle states do to the rules engine as a phase begins.</summary>
            private void _Enter()
            {
                var self = Info.SelfUser;
                var opponent = Info.OpponentUser;
                if (_phase == "giveOpeningHand")
                {
                    bool selfAttacking = Info.IsSelfUser(Info.AttackingSide.UserId);
                    for (int i = 0; i < (selfAttacking ? Config.INITIAL_CARD_NUM : Config.INITIAL_CARD_NUM + 1); i++)
                    {
                        self.AddCardToHand(self.DrawCard());
                    }
                    _logic.DrawCard(opponent.UserId, opponent.UserId, selfAttacking ? Config.INITIAL_CARD_NUM + 1 : Config.INITIAL_CARD_NUM);
                    _logic.DoMulligan(self.UserId, new uint[0]);
                    _sender.DoMulligan(self.UserId, new uint[0]);
                }
                else if (_phase == "beginning")
                {
                    _logic.TurnStart(Info.AttackingSide.UserId, Info.AttackingSide.UserId);
                }
                else if (_phase == "main")
                {
                    Info.AttackingSide.BattleStateMainStart();
                    _mainFrames = 0;
                }
            }

            /// <summary>Whether the phase is over; the device's own turn played in its main phase.</summary>
            private bool _Step()
            {
                if (_phase == "giveOpeningHand")
                {
                    if (!Info.OpponentUser.FinishedMulligan)
                    {
                        return false;
                    }
                    var defender = Info.GetDefenderSideUser();
                    Info.GetSequentialCardID(defender.UserId);
                    defender.AddCardToHand(CardInfo.Create(Config.POST_ATTACKER_BONUS_CARD_ID));
                }
                else if (_phase == "main" && Info.IsSelfTurn() && _mainFrames++ == 10)
                {
                    var self = Info.SelfUser;
                    var target = new BattleTargetInfo(self.UserId, Info.OpponentUser.UserId);
                    if (self.HasEnoughManaForGuardianPowerUse())
                    {
                        _logic.UseGuardianPower(self.UserId, self.GuardianPowerSkill, target);
                        _sender.UseHeroPower(self.UserId, target);
                    }
                    _logic.TurnEnd(self.UserId, false);
                    _sender.TurnEnd(self.UserId, false);
                }
                return _phase != "main" || Info.AttackingSide.IsBattleStateMainEnd;
            }

            [PunRPC]
            private void _EnableGotoNextPhase()
            {
                _received++;
            }

            [PunRPC]
            private void _DoMulligan(int userId, string cardIds)
            {
                _logic.DoMulligan((uint)userId, Serializer.Deserialize<uint[]>(cardIds));
            }

            [PunRPC]
            private void _UseCard(int sequentialCardId, int userId, int cardId, string targets)
            {
                var targetInfo = Serializer.Deserialize<BattleTargetInfo[]>(targets);
                _logic.UseCard((uint)sequentialCardId, (uint)userId, CardInfo.Create((uint)cardId), targetInfo[0], targetInfo[1]);
            }

            [PunRPC]
            private void _Attack(int userId, int fieldIndex, string target)
            {
                _logic.Attack((uint)userId, (uint)fieldIndex, Serializer.Deserialize<BattleTargetInfo>(target));
            }

            [PunRPC]
            private void _UseHeroPower(int userId, string target)
            {
                _logic.UseGuardianPower((uint)userId, Info.GetUserByUserId((uint)userId).GuardianPowerSkill, Serializer.Deserialize<BattleTargetInfo>(target));
            }

            [PunRPC]
            private void _TurnEnd(int userId, bool isTimeUp)
            {
                _logic.TurnEnd((uint)userId, isTimeUp);
            }
        }

        /// <summary>
        /// Runs on one device: its connection current and the other device's network object out of sight (each device
        /// finds only its own).
        /// </summary>
        private static T _OnDevice<T>(PhotonClient connection, System.Func<T> action)
        {
            var others = _Hide(connection);
            T result = action();
            others.ForEach(view => view.SetActive(true));
            return result;
        }

        /// <summary>The device's connection made current, the other device's network object put out of sight; returns that object.</summary>
        private static List<GameObject> _Hide(PhotonClient connection)
        {
            var others = Object.FindObjectsOfType<PhotonView>().Select(view => view.gameObject).Where(view => !s_views.ContainsKey(connection) || s_views[connection] != view).ToList();
            others.ForEach(view => view.SetActive(false));
            PhotonNetwork.Client = connection;
            return others;
        }

        /// <summary>
        /// The player with a deck on the server stand-in: the deck tables, the realtime server's application, PvP
        /// open, a battle background, and the bonus card the side attacking second gets.
        /// </summary>
        private static void _NewPlayer()
        {
            var cards = DeckMasterData.FullDeckCards();
            var deck = new UserDeck(1, "mine", DeckMasterData.Alliance, DeckMasterData.Guardian, cards, "2026/12/01 00:00:00");
            var tables = DeckMasterData.Tables(cards.Distinct().ToDictionary(id => id, id => 3), deck);
            var statuses = tables.OfType<CardStatusMaster>().Single().ToDict().Values.Cast<object>().ToList();
            statuses.Add(Row(("ID", 171104L), ("AllianceId", 1L), ("Rarity", 1L), ("MaxNumInDeck", 3L), ("Power", 0L), ("Toughness", 0L), ("Cost", 0L),
                ("Element", 0L), ("CardType", (long)CardType.Sorcery), ("TribeId", 1L), ("SkillId1", 5002L)));
            var cardRows = tables.OfType<CardMaster>().Single().ToDict().Values.Cast<object>().ToList();
            cardRows.Add(Row(("ID", (long)Config.POST_ATTACKER_BONUS_CARD_ID), ("CardStatusId", 171104L), ("IsGolden", false), ("ReleaseDate", "2017/01/01 00:00:00")));
            DeckMasterData.NewPlayer(new Dictionary<uint, int>(), 0, new List<TeldaRel.Transaction.Dao>
            {
                new CardStatusMaster(new ArrayList(statuses)),
                new CardMaster(new ArrayList(cardRows)),
                // Where a unit card is put, as real card rows have it: an empty cell of the owner's field.
                new SkillTargetMaster(new ArrayList(tables.OfType<SkillTargetMaster>().Single().ToDict().Values.Cast<object>().Append(Row(("ID", 3L),
                    ("Type", (long)SkillTargetType.OwnerFieldNoUnit), ("Select", 0L), ("Side", (long)SkillTargetSideType.Owner), ("Place", 0L), ("IsUnit", false),
                    ("IsTerrain", false), ("IsCell", true), ("IsPlayer", false), ("Num", (long)SkillTargetNumType.One), ("Condition", "NoUnit"))).ToList())),
            }.Concat(Mana.Tests.Deck.CasualSceneTests.CasualMasters()).ToList(), deck);
            PhotonServer.Reset();
            TeldaRel.Scene.SceneSwitchManager.GetParameterAndDelete();
            Program.UseResources();
            SakashoServer.Now = new System.DateTime(2026, 1, 1, 3, 0, 0, System.DateTimeKind.Utc);
        }

        /// <summary>
        /// One device's casual scene as the program builds it, its profile carrying its game server user id. The first
        /// device's root starts it; the second device's scene is built without its root and its controller initialized
        /// as its init state does (the scene singleton would find the first device's).
        /// </summary>
        private static CasualSceneController _CasualScene(PhotonClient connection, uint sakashoUserId)
        {
            var tx = new StorableDaoTransaction();
            new UserProfileRepository().Store(new UserProfileModel(1, "player " + sakashoUserId, 1, sakashoUserId, 0, 0, 0, false, false, false, 0, 0,
                "2026/12/13 00:00:00", "", "2026/12/13 00:00:00", true), tx);
            ServerSession.Wait(tx.Commit());
            bool first = sakashoUserId == _HostUserId;
            var root = _OnDevice(connection, () => Program.BuildScene("Casual", withRoot: first));
            var controller = root.GetComponentInChildren<CasualSceneController>();
            if (first)
            {
                EngineLoop.RunFrames(30);
            }
            else
            {
                _OnDevice(connection, () => { controller.Initialize(); return 0; });
            }
            // The engine of this process has one scene for both devices: each keeps its objects when a scene loads.
            Object.DontDestroyOnLoad(root);
            Assert.True(Object.FindObjectsOfType<PhotonView>().Length > s_views.Count, "no network object: " + root.GetComponentInChildren<ManaStateMachine>().CurrentState?.StateName + _Errors());
            s_views[connection] = Object.FindObjectsOfType<PhotonView>().Select(view => view.gameObject).Single(view => !s_views.ContainsValue(view));
            Object.DontDestroyOnLoad(s_views[connection]);
            return controller;
        }

        /// <summary>The taps on one device: private match, the deck's frame, yes; returns the room window.</summary>
        private static RoomCreateModalWindow _ChooseDeck(CasualSceneController scene, PhotonClient connection)
        {
            PhotonNetwork.Client = connection;
            scene.GetComponentInChildren<Mana.GameComponent.Casual.UI.Main.CasualMainContainer>(true).OnPrivateMatchClicked();
            EngineLoop.RunFrames(30);
            scene.GetComponentsInChildren<DeckBaseContainer>(true).First(container => container.GetDeck() != null && container.GetDeck().ID == 1).OnFrameClicked();
            scene.GetComponentInChildren<ConfirmDeckModalWindow>(true).ClickYesButton();
            EngineLoop.RunFrames(10);
            var window = scene.GetComponentInChildren<RoomCreateModalWindow>(true);
            Assert.True(window.IsOpen, "no room window: " + _Errors());
            PhotonNetwork.Client = connection;
            return window;
        }

        private static string _Errors()
        {
            return string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString()));
        }
    }
}
