using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Arena.Controller.ViewController;
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Arena.UI.Landing;
using Mana.GameComponent.Arena.UI.Modal;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model;
using Mana.Model.Arena;
using Mana.Repository.PlayerData;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using UnityEngine;
using Mana.Tests.Deck;
using Mana.Start;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Arena
{
    /// <summary>
    /// The arena lobby (ArenaLandingViewController) as the arena scene joins it: its windows come from the scene's modal
    /// window manager, its buttons call the services, over the server stand-in.
    /// </summary>
    public class ArenaLobbyTests
    {
        private static readonly System.Type[] _Windows =
        {
            typeof(ArenaEnterConfirmModalWindow), typeof(ArenaRewardModalWindow), typeof(ArenaExplainSelectModalWindow),
            typeof(ArenaRetireSelectModalWindow), typeof(ArenaRetireConfirmModalWindow), typeof(ArenaRecordsModalWindow),
            typeof(ArenaBattleConfirmModalWindow), typeof(ArenaMaintenanceCardInfoModalWindow),
            typeof(Mana.GameComponent.Common.UI.Matching.CommonMatchingModalWindow),
        };

        private static ArenaLandingViewController OpenLobby(out ModalWindowManager modals)
        {
            var folder = System.IO.Directory.CreateTempSubdirectory("arena-lobby").FullName;
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "Texts"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Texts", "Japanese.json"), "{}");
            Resources.RootPath = folder;
            // The realtime server of this game, which the lobby's matching controller is set up with.
            TeldaRel.Transaction.HeapManager.Put(new Mana.Dao.MasterData.MultiplayServerMaster(new System.Collections.ArrayList
            {
                Row(("ID", 1L), ("SakashoGameId", SakashoLoginSetting.SakashoGameId), ("MultiplayServerAppId", "arena-app")),
            }).CloneRaw());
            // The gem entry fee the lobby asks the store for (product label 40001, paid in gems).
            SakashoServer.Products.Add(new Dictionary<string, object> { ["id"] = 401L, ["currency_id"] = 100L, ["price"] = 150L, ["label"] = 40001L, ["product_type"] = 1L });
            SceneWiring wiring = null;
            wiring = new SceneWiring()
                .Prefab("ArenaLandingContainer._arenaDoorOpenPrefab", typeof(Mana.Library.Animation.AnimatorHandler))
                .Override("ModalWindowManager._modalWindowPrefabList", go => _Windows.Select(t => wiring.BuildPrefab(t)).ToList());
            modals = wiring.Build<ModalWindowManager>("ModalWindowManager");
            modals.Initialize();
            var header = wiring.Build<ArenaMainHeader>("ArenaMainHeader");
            var footer = wiring.Build<ArenaMainFooter>("ArenaMainFooter");
            var lobby = wiring.Build<ArenaLandingViewController>("ArenaLandingViewController");
            lobby.Initialize(header, footer, modals);
            lobby.Open(new ArenaLandingViewControllerParam(new ArenaPointTransition(0, 0, 0, 0), ArenaMainFooter.AnimationTrigger.In, () => { }));
            EngineLoop.RunFrames(5);
            return lobby;
        }

        // Passes once the engine stand-in adds a component whose class has no parameterless constructor (the lobby's
        // matching controller adds PrepareBattleMessageHandler, which has only PrepareBattleMessageHandler(INetwork), to
        // its photon view); the stand-in's EngineLoop.Construct throws MissingMethodException for it now. Checked with
        // Construct leaving such a component unconstructed: the test passes.
        [Fact]
        public void Lobby_EnterWithArenaChips_PaysTheFeeOpensTheRunAndOffersThreeHeroes()
        {
            PlayerServiceTests.NewInitializedPlayer();
            ArenaMasterData.Load();
            int fee = Config.Arena.ARENA_CHIP_ENTRY_FEE;
            var tx = new StorableDaoTransaction();
            new Mana.Service.UserProfileService().GiveArenaChip(fee + 20, tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();

            ModalWindowManager modals;
            var lobby = OpenLobby(out modals);
            int entered = 0;
            lobby.onEnterByArenaChip += () => entered++;

            // The chip entry button of the lobby's entry panel, then Yes on the confirm window.
            lobby.GetComponentInChildren<ArenaLandingCloseContainer>(true).OnEnterByArenaChipButtonClicked();
            var confirm = modals.GetComponentInChildren<ArenaEnterConfirmModalWindow>(true);
            Assert.NotNull(confirm);
            Assert.True(confirm.IsOpen);
            confirm.OnYesClicked();
            EngineLoop.RunUntil(() => entered > 0, 200);

            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            Assert.Equal(1, entered);
            ServerSession.LoadPlayerData();
            Assert.Equal(20, new Mana.Service.UserProfileService().CreateCurrentUserProfile().UserProfileModel.ArenaChipNum);
            Assert.True(new UserArenaChallengeRepository().CreateSingleOrDefault().IsEntered);
            var offer = new UserArenaPickGuardianRepository().CreateSingleOrDefault();
            Assert.Equal(ArenaMasterData.Heroes, new[] { offer.GuardianId1, offer.GuardianId2, offer.GuardianId3 }.OrderBy(id => id).ToArray());
        }
    }
}
