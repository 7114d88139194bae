using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Casual.Controller;
using Mana.GameComponent.Casual.UI.DeckSelect;
using Mana.GameComponent.Casual.UI.PrivateMatch;
using Mana.GameComponent.Colosseum;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Story;
using Mana.Model.Battle;
using Mana.Model.Deck;
using Mana.Model.PlayerData;
using Mana.Model.SceneParameter;
using Mana.Repository.PlayerData;
using Mana.Scene;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using UnityEngine;
using Mana.Start;
using Xunit;
using static Mana.GameComponent.Casual.UI.ViewState;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Deck
{
    /// <summary>
    /// The casual scene as the program starts it (CasualRoot, its "init" and "main" states, the scene controller
    /// with the free and private matching controllers), on two devices: two connections (PhotonClient) to the
    /// realtime stand-in in one process, each with its own casual screen.
    /// </summary>
    public class CasualSceneTests : System.IDisposable
    {
        /// <summary>
        /// The devices leave: no connection or room stays for the next test, nor a parameter for its first scene.
        /// </summary>
        public void Dispose()
        {
            PhotonServer.Reset();
            TeldaRel.Scene.SceneSwitchManager.GetParameterAndDelete();
            foreach (var key in _tables)
            {
                HeapManager.Remove(key);
            }
            _tables.Clear();
        }

        /// <summary>
        /// The master tables of this test beside the deck tables (the rank match season open now would reach other scenes).
        /// </summary>
        private static readonly List<string> _tables = new List<string>();

        /// <summary>
        /// The modal windows of the casual scene file.
        /// </summary>
        private const uint _HostUserId = 1001;
        private const uint _GuestUserId = 1002;

        /// <summary>
        /// What the casual scene reads beside the deck tables: the realtime server's application, PvP open (and these
        /// settings), a battle background, a rank match season and its CPU.
        /// </summary>
        internal static List<TeldaRel.Transaction.Dao> CasualMasters(params IDictionary[] settings)
        {
            var various = new ArrayList
            {
                Row(("ID", 1L), ("Key", "DENIED_ACCESS_PVP"), ("Value", "NO")),
                Row(("ID", 2L), ("Key", "STOP_BONUS_STAR_RANK_ID"), ("Value", "100")),
                Row(("ID", 3L), ("Key", "RANK_MATCH_EXCLUDED_MATCHED_USER_NUM"), ("Value", "10")),
                Row(("ID", 4L), ("Key", "STOP_CPU_MATCHING_RANK_ID"), ("Value", "100")),
                Row(("ID", 5L), ("Key", "BEGINNER_MATCHING_THRESHOLD_RANK_ID"), ("Value", "0")),
                Row(("ID", 6L), ("Key", "PVP_NUM_DIVIDE_RATE"), ("Value", "10")),
            };
            various.AddRange(settings);
            var masters = new List<TeldaRel.Transaction.Dao>
            {
                new MultiplayServerMaster(new ArrayList
                {
                    Row(("ID", 1L), ("SakashoGameId", SakashoLoginSetting.SakashoGameId), ("MultiplayServerAppId", "casual-app")),
                }),
                new VariousMaster(various),
                new RankMaster(new ArrayList
                {
                    Row(("ID", 115L), ("NextRankId", 114L), ("PreviousRankId", 0L), ("StarBaseNum", 2L), ("NextInitRankId", 115L), ("NextInitStarNum", 0L)),
                }),
                new RankMatchMaster(new ArrayList
                {
                    Row(("ID", 20001L), ("UniqueKey", "rank_match_20001"), ("StartTime", "2020/01/01 00:00:00"), ("EndTime", "2099/12/31 23:59:59")),
                }),
                // The CPU a free match falls back to (the rank match's CPUs): four soldiers.
                new PvpCpuMaster(new ArrayList
                {
                    Row(("ID", 7L), ("BattleType", (long)BattleType.RankBattle), ("BattleId", 0L), ("CpuName", "Casual CPU"), ("TitleId", 1L), ("RankId", 115L),
                        ("Rate", 1500L), ("AILogicType", (long)AILogicType.Evaluation), ("AILogicId", 3L), ("GuardianId", (long)DeckMasterData.Guardian),
                        ("CardIds", Enumerable.Repeat((object)(long)DeckMasterData.Soldier, 4).ToList()), ("IsValid", true)),
                }),
                new BattleBackgroundMaster(new ArrayList { Row(("ID", 1L), ("BackgroundId", 1L), ("BgmName", "bgm_battle"), ("IsRandomAvailable", true)) }),
            };
            return masters;
        }

        /// <summary>
        /// The player's profile as the server keeps it, with the game server's user id the realtime messages carry.
        /// </summary>
        private static void _SetProfile(uint sakashoUserId, string name)
        {
            var tx = new StorableDaoTransaction();
            new UserProfileRepository().Store(new UserProfileModel(1, name, 1, sakashoUserId, 0, 0, 0, false, false, false, 0, 0,
                "2026/12/13 00:00:00", "", "2026/12/13 00:00:00", true), tx);
            ServerSession.Wait(tx.Commit());
        }

        /// <summary>
        /// One device's casual scene as the program builds it (Program.BuildScene). The first device's scene starts as
        /// its root starts it ("init", then "main"); on the second device, whose objects share this process, the scene
        /// is built without its root and its controller is initialized as its init state does (the scene singleton
        /// would find the first device's), with its realtime connection current and the first device's network object
        /// out of sight (each device finds only its own).
        /// </summary>
        private static CasualSceneController _BuildScene(PhotonClient connection, GameObject otherDevice)
        {
            PhotonNetwork.Client = connection;
            if (otherDevice != null)
            {
                otherDevice.SetActive(false);
            }
            var rootObject = Program.BuildScene("Casual", withRoot: otherDevice == null);
            var stateMachine = rootObject.GetComponentInChildren<ManaStateMachine>();
            var controller = rootObject.GetComponentInChildren<CasualSceneController>();
            if (otherDevice == null)
            {
                EngineLoop.RunUntil(() => stateMachine.CurrentState != null && stateMachine.CurrentState.StateName == "main", 30);
                Assert.True(stateMachine.CurrentState != null && stateMachine.CurrentState.StateName == "main", "the scene stopped in "
                    + (stateMachine.CurrentState != null ? stateMachine.CurrentState.StateName : "none") + ": " + string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            }
            else
            {
                controller.Initialize();
                otherDevice.SetActive(true);
            }
            // The engine of this process has one scene for both devices: each device keeps its objects (its screen and
            // its network object) when the other one loads the next scene.
            UnityEngine.Object.DontDestroyOnLoad(rootObject);
            foreach (var view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
            {
                UnityEngine.Object.DontDestroyOnLoad(view.gameObject);
            }
            return controller;
        }

        /// <summary>
        /// The player with two decks on the server stand-in (deck 2 holds a card only another guardian's deck may); the realtime stand-in with no rooms.
        /// </summary>
        private static UserDeck _NewPlayer()
        {
            var deck = new UserDeck(1, "mine", DeckMasterData.Alliance, DeckMasterData.Guardian,
                new List<uint> { DeckMasterData.Soldier, DeckMasterData.Soldier, DeckMasterData.Soldier, DeckMasterData.Giant, DeckMasterData.Giant }, "2026/12/01 00:00:00");
            var illegal = new UserDeck(2, "other guardian's card", DeckMasterData.Alliance, DeckMasterData.Guardian,
                new List<uint> { DeckMasterData.Soldier, DeckMasterData.GuardianOnly }, "2026/12/02 00:00:00");
            var masters = CasualMasters();
            _tables.AddRange(masters.Select(table => table.GetType().FullName));
            DeckMasterData.NewPlayer(new Dictionary<uint, int> { { DeckMasterData.Soldier, 3 }, { DeckMasterData.Giant, 2 }, { DeckMasterData.GuardianOnly, 1 } }, 0, masters, deck, illegal);
            PhotonServer.Reset();
            // The game starts here: no parameter left from an earlier switch.
            TeldaRel.Scene.SceneSwitchManager.GetParameterAndDelete();
            Program.UseResources();
            DeckScene.BuildSwitchedScenes();
            _SetProfile(_HostUserId, "host");
            return deck;
        }

        /// <summary>
        /// The scenes loaded from now on, by name.
        /// </summary>
        private static List<string> _SceneLoads()
        {
            var loads = new List<string>();
            UnityEngine.SceneManagement.SceneManager.activeSceneChanged += (old, loaded) => loads.Add(loaded.name);
            return loads;
        }

        [Fact]
        public void FreeMatch_DeckSelected_TheFirstOpensARoomTheSecondFindsIt()
        {
            var deck = _NewPlayer();
            var loads = _SceneLoads();
            var firstConnection = new PhotonClient();
            var first = _BuildScene(firstConnection, null);

            // The first player: free match, the deck with another guardian's card first (refused: its cards are only
            // named), then the other deck, yes: no open room yet, so the matching opens one in the free match lobby
            // and waits.
            _ChooseDeck(first, firstConnection, isPrivate: false, illegalFirst: true);
            EngineLoop.RunFrames(10);
            var room = PhotonServer.Rooms.Single();
            Assert.True(room.visible);
            Assert.Equal(1, room.playerCount);
            Assert.True(first.GetComponentInChildren<Mana.GameComponent.Common.UI.Matching.CommonMatchingModalWindow>(true).IsOpen);

            // The second player, on another device: the same taps find that room.
            _SetProfile(_GuestUserId, "guest");
            var secondConnection = new PhotonClient();
            var second = _BuildScene(secondConnection, UnityEngine.Object.FindObjectsOfType<PhotonView>().Single().gameObject);
            _ChooseDeck(second, secondConnection, isPrivate: false);
            // Each device goes on to the battle scene.
            EngineLoop.RunUntil(() => loads.Count == 2, 60);
            Assert.True(loads.Count == 2 && loads.All(name => name == "BattleScene"), "no battle: " + string.Join(", ", loads) + _Errors());

            Assert.Equal(2, room.playerCount);
            var battle = DeckScene.BattleParam;
            Assert.Equal(BattleType.FreeBattle, battle.Type);
            Assert.Equal(new[] { _HostUserId, _GuestUserId }, new[] { battle.SelfUserId, battle.OpponentUserId }.OrderBy(id => id).ToArray());
            Assert.Equal(deck.CardIdList.ToArray(), battle.SelfCardIds);
        }

        [Fact]
        public void FreeMatch_NoOneElseLooking_TheCpuBattle_PlayedToTheFreeMatchResultModal()
        {
            _NewPlayer();
            var connection = new PhotonClient();
            var scene = _BuildScene(connection, null);

            // Free match, the deck, yes: no one else looks for a match, and after the matching's time the CPU.
            _ChooseDeck(scene, connection, isPrivate: false);
            EngineLoop.RunUntil(() => DeckScene.BattleParam != null, 1500);
            var battle = DeckScene.BattleParam;
            Assert.True(battle != null, "no battle: " + _Errors());
            Assert.Equal((BattleType.FreeBattle, "Casual CPU"), (battle.Type, battle.OpponentUserName));

            // The battle, built by the start and played on the screen's handlers to its end: the free match's result modal.
            var battleScene = Mana.Tests.BattleScene.BattleScene.Switch(battle);
            var result = battleScene.PlayToResult<Mana.GameComponent.Battle.UI.Result.FreeBattleResultModal>();
            Assert.True(result != null && EngineLoop.Exceptions.Count == 0, battleScene.StateName + " " + _Errors());
        }

        [Fact]
        public void PrivateMatch_DeckSelected_RoomCreatedAndJoinedOverTheRealtimeStandIn()
        {
            var deck = _NewPlayer();
            var loads = _SceneLoads();
            var hostConnection = new PhotonClient();
            var host = _BuildScene(hostConnection, null);
            Assert.Equal(DisplayState.Main, _DisplayState(host));

            // The host: private match, the deck, yes on the confirm window (the deck's last battle time is saved), then
            // "create room" in the room window.
            _ChooseDeck(host, hostConnection, isPrivate: true);
            var hostRoomWindow = host.GetComponentInChildren<RoomCreateModalWindow>(true);
            Assert.True(hostRoomWindow.IsOpen, "no room window: " + _Errors());
            Assert.NotEqual(string.Empty, new UserDeckRepository().CreateById(1).LastBattleDateTime);
            PhotonNetwork.Client = hostConnection;
            hostRoomWindow.ClickRoomCreateButton();
            EngineLoop.RunFrames(10);
            var room = PhotonServer.Rooms.Single();
            Assert.Equal(6, room.name.Length);
            Assert.False(room.visible);
            Assert.Equal(1, room.playerCount);
            // The room is made: the room window closes and the matching window shows its number.
            Assert.False(hostRoomWindow.IsOpen);
            Assert.True(host.GetComponentInChildren<Mana.GameComponent.Common.UI.Matching.PrivateMatchingModalWindow>(true).IsOpen);

            // The guest, on another device with its own connection: a wrong number first (refused as the code checks
            // it, no room looked up), then the host's number.
            _SetProfile(_GuestUserId, "guest");
            var guestConnection = new PhotonClient();
            var hostNetwork = UnityEngine.Object.FindObjectsOfType<PhotonView>().Single().gameObject;
            var guest = _BuildScene(guestConnection, hostNetwork);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<PhotonView>().Length);
            _ChooseDeck(guest, guestConnection, isPrivate: true);
            var guestRoomWindow = guest.GetComponentInChildren<RoomCreateModalWindow>(true);
            Assert.True(guestRoomWindow.IsOpen, "no room window: " + _Errors());
            PhotonNetwork.Client = guestConnection;
            guestRoomWindow.ClickRoomJoinButton();
            var numberField = guestRoomWindow.GetComponentsInChildren<UnityEngine.UI.InputField>(true).First();
            numberField.text = "12";
            guestRoomWindow.ClickRoomNumberEnd();
            var errorWindow = guest.GetComponentInChildren<RoomErrorModalWindow>(true);
            Assert.True(errorWindow.IsOpen);
            Assert.Contains("ルーム番号は6桁で入力してください", errorWindow.GetComponentsInChildren<UnityEngine.UI.Text>(true).Select(text => text.text));
            Assert.Equal(1, room.playerCount);
            // The error window closed, the room window takes a number again.
            errorWindow.Hide();
            EngineLoop.RunFrames(30);

            numberField.text = room.name;
            guestRoomWindow.ClickRoomNumberEnd();
            // Each device goes on to the battle scene.
            EngineLoop.RunUntil(() => loads.Count == 2, 60);
            Assert.True(loads.Count == 2 && loads.All(name => name == "BattleScene"), "no battle: " + string.Join(", ", loads) + _Errors());

            // Both devices met in the room, traded their players over it and go to a private battle between the two.
            Assert.Equal(2, room.playerCount);
            var battle = DeckScene.BattleParam;
            Assert.Equal(BattleType.PrivateBattle, battle.Type);
            Assert.Equal(new[] { _HostUserId, _GuestUserId }, new[] { battle.SelfUserId, battle.OpponentUserId }.OrderBy(id => id).ToArray());
            Assert.Equal(deck.CardIdList.ToArray(), battle.SelfCardIds);
        }

        [Fact]
        public void PrivateMatch_DeviceLanguageChangedAfterARoom_TheHostCreatesARoomAgain()
        {
            _NewPlayer();
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                var connection = new PhotonClient();
                var host = _BuildScene(connection, null);

                // The host makes a room on a device set to Korean, then cancels.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ko-KR");
                _ChooseDeck(host, connection, isPrivate: true);
                var roomWindow = host.GetComponentInChildren<RoomCreateModalWindow>(true);
                roomWindow.ClickRoomCreateButton();
                EngineLoop.RunFrames(10);
                Assert.Single(PhotonServer.Rooms);
                host.GetComponentInChildren<Mana.GameComponent.Common.UI.Matching.PrivateMatchingModalWindow>(true).OnCancelClicked();
                EngineLoop.RunFrames(10);
                Assert.Empty(PhotonServer.Rooms);

                // The device is set to Japanese: the host makes a room again.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ja-JP");
                _ChooseDeck(host, connection, isPrivate: true);
                roomWindow.ClickRoomCreateButton();
                EngineLoop.RunFrames(10);
                Assert.True(PhotonServer.Rooms.Count() == 1, "no room: " + _Errors());
                Assert.Equal(6, PhotonServer.Rooms.Single().name.Length);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// The player's taps on one device: free or private match on the main screen, the deck's frame in the deck
        /// list, yes on the confirm window.
        /// </summary>
        private static void _ChooseDeck(CasualSceneController scene, PhotonClient connection, bool isPrivate, bool illegalFirst = false)
        {
            PhotonNetwork.Client = connection;
            var main = scene.GetComponentInChildren<Mana.GameComponent.Casual.UI.Main.CasualMainContainer>(true);
            if (isPrivate)
            {
                main.OnPrivateMatchClicked();
            }
            else
            {
                main.OnFreeMatchClicked();
            }
            EngineLoop.RunFrames(30);
            Assert.True(_DisplayState(scene) == DisplayState.DeckSelect, "no deck select: " + _Errors());
            var deckList = scene.GetComponentInChildren<CasualDeckSelectContainer>(true);
            var frames = deckList.GetComponentsInChildren<DeckBaseContainer>(true).Where(container => container.GetDeck() != null).ToList();
            var confirm = scene.GetComponentInChildren<ConfirmDeckModalWindow>(true);
            if (illegalFirst)
            {
                frames.First(container => container.GetDeck().ID == 2).OnFrameClicked();
                Assert.True(scene.GetComponentInChildren<Mana.GameComponent.Deck.UI.Modal.DeckBanCardListModalWindow>(true).IsOpen);
                Assert.True(confirm == null || !confirm.IsOpen);
            }
            frames.First(container => container.GetDeck().ID == 1).OnFrameClicked();
            confirm = scene.GetComponentInChildren<ConfirmDeckModalWindow>(true);
            Assert.True(confirm != null && confirm.IsOpen, "no confirm window: " + _Errors());
            confirm.ClickYesButton();
            EngineLoop.RunFrames(10);
        }

        private static string _Errors()
        {
            return string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString()));
        }

        private static DisplayState _DisplayState(CasualSceneController controller)
        {
            return (DisplayState)typeof(CasualTransitionController).GetField("_displayState", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(controller.TransitionController);
        }
    }
}
