using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FlatBuffers;
using Mana.Dao.MasterData;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.Banner;
using Mana.GameComponent.Gacha.UI;
using Mana.GameComponent.MainMenu.Controller;
using Mana.GameComponent.Mission.Controller;
using Mana.GameComponent.Tutorial;
using Mana.MasterContext;
using Mana.Model.MainMenu;
using TeldaRel.RawAsset;
using TeldaRel.Transaction;
using UnityEngine;
using Mana.Start;
using Xunit;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The main menu's banners: BannerService's list of the banners on now (BannerMaster with its schedule, the
    /// texts from BannerTextMaster) in the landing's BannerContainer, and a tap on one.
    /// </summary>
    public class BannerTests : System.IDisposable
    {
        private const uint MissionBannerId = 1;
        private const uint ExpiredBannerId = 2;
        private const uint UpcomingBannerId = 3;

        public BannerTests()
        {
            PresentBoxController.ResetFetchedResultCache();
        }

        public void Dispose()
        {
            Mana.Service.Sakasho.Payment.SakashoGetProductsProcess.ResetProcessCache();
            PresentBoxController.ResetFetchedResultCache();
            HeapManager.Put(new BannerMaster(new ArrayList()).CloneRaw());
            ((BannerTextMasterAccessor)MasterContextMap.Default.BannerTextMaster).Unload();
        }

        private class MemoryStorage : IRawAssetStorage
        {
            public byte[] Bytes;
            public byte[] Read(string fileName) { return Bytes; }
        }

        private class PlainCrypter : ICrypter
        {
            public byte[] Decrypt(byte[] data) { return data; }
        }

        private static IDictionary BannerRow(uint id, BannerType type, System.DateTime startedAt, System.DateTime endedAt)
        {
            return new Dictionary<string, object>
            {
                { "ID", (long)id }, { "ImagePath", "banner_" + id }, { "BannerType", (int)type }, { "DisplayOrder", (long)id },
                { "IsForBeginner", true }, { "StartedAt", startedAt.ToString("yyyy/MM/dd HH:mm:ss") }, { "EndedAt", endedAt.ToString("yyyy/MM/dd HH:mm:ss") },
            };
        }

        /// <summary>The banners' texts as the raw asset server holds them: Param1 of each banner.</summary>
        private static void LoadBannerTexts(params (uint Id, string Param1)[] rows)
        {
            var builder = new FlatBufferBuilder(256);
            var entries = rows.Select(row => BannerTextMasterRawEntry.CreateBannerTextMasterRawEntry(builder, row.Id,
                builder.CreateString(row.Param1).Value, builder.CreateString(string.Empty).Value)).ToArray();
            builder.Finish(BannerTextMasterRaw.CreateBannerTextMasterRaw(builder, BannerTextMasterRaw.CreateEntriesVector(builder, entries)));
            var loader = new RawAssetLoader(new MemoryStorage { Bytes = builder.SizedByteArray() },
                new RawAssetIndex(new Dictionary<string, string> { { RawAssetIndex.Key("BannerTextMaster", "ja"), "banner_text_ja" } }), new PlainCrypter());
            System.Reactive.Linq.Observable.Wait(((BannerTextMasterAccessor)MasterContextMap.Default.BannerTextMaster).LoadAsync(loader, "ja"));
        }

        /// <summary>The inspector's part of the mission page: its three tabs (limited, daily, main) and its row prefab.</summary>
        private static void WireMissionPage(MissionContentContainer content)
        {
            var wiring = new SceneWiring()
                .Override("MissionListContainer._thumbnailFrameSprites", _ => new[] { Resources.Load<Sprite>("Mission/FrameTappable"), Resources.Load<Sprite>("Mission/Frame") })
                .Sibling("TextLocalization", typeof(UnityEngine.UI.Text))
                .Sibling("PatternButton", typeof(Mana.GameComponent.Common.UI.UGUICustom.UIGameButton));
            MenuScene.Set(content, "_missionListPrefab", wiring.BuildPrefab(typeof(MissionListContainer)));
            MenuScene.Set(content, "_missionTabList", Enumerable.Range(0, 3).Select(i =>
            {
                var tab = (MissionTab)wiring.Wire(SceneWiring.NewObject("Tab" + i), typeof(MissionTab));
                MenuScene.Set(tab, "_index", i);
                return tab;
            }).ToList());
            MenuScene.Set(content, "_missionTabTextList", Enumerable.Range(0, 3)
                .Select(i => (Mana.GameComponent.Common.UI.UGUICustom.TextLocalization)wiring.Wire(SceneWiring.NewObject("TabText" + i), typeof(Mana.GameComponent.Common.UI.UGUICustom.TextLocalization)))
                .ToList());
        }

        private static List<uint> ShownMissionIds(MissionContentContainer content)
        {
            return MenuScene.Get<Transform>(content, "_missionScrollParent").GetComponentsInChildren<MissionListContainer>(true)
                .Where(row => row.gameObject.activeSelf)
                .Select(row => row.UserMissionModel.MissionID).OrderBy(id => id).ToList();
        }

        [Fact]
        public void Landing_ListsTheBannerOnNow_ItsTapOpensTheMissionPageOnItsTab()
        {
            MenuScene.NewPlayer();
            MainMenuSceneTests.LoadMenuMasters();
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);
            // Banner times are JST: one on now (a mission banner for the main missions' tab), one ended an hour ago,
            // one opening tomorrow. A new player is a beginner, and these are beginners' banners.
            var now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            HeapManager.Put(new BannerMaster(new ArrayList
            {
                BannerRow(MissionBannerId, BannerType.Mission, now.AddDays(-1), now.AddDays(7)),
                BannerRow(ExpiredBannerId, BannerType.Gacha, now.AddDays(-7), now.AddHours(-1)),
                BannerRow(UpcomingBannerId, BannerType.Gacha, now.AddDays(1), now.AddDays(7)),
            }).CloneRaw());
            LoadBannerTexts((MissionBannerId, MissionController.TAB_RIGHT.ToString()), (ExpiredBannerId, string.Empty), (UpcomingBannerId, string.Empty));

            var scene = MainMenuSceneTests.BuildMainMenuSceneController();
            var transition = MenuScene.Get<MainMenuTransitionController>(scene, "_transitionController");
            var missions = MenuScene.Get<MissionController>(transition, "_missionController");
            var content = MenuScene.Get<MissionContentContainer>(missions, "_missionSceneContentContainer");
            WireMissionPage(content);
            scene.Initialize();
            EngineLoop.RunFrames(60);
            Assert.Empty(EngineLoop.Exceptions);

            // Only the banner on now is in the landing's banner list, showing its image.
            var container = MenuScene.Get<BannerContainer>(transition, "_bannerContainer");
            var banners = MenuScene.Get<Transform>(container, "_scrollParentTransform").GetComponentsInChildren<Banner>(true);
            var banner = Assert.Single(banners);
            Assert.StartsWith("banner_" + MissionBannerId + "_", MenuScene.Get<UnityEngine.UI.RawImage>(banner, "_bannerImage").texture.name);

            // The tap opens the mission page on the tab the banner names: the main missions still to play.
            Assert.Empty(ShownMissionIds(content));
            banner.OnClickBanner();
            EngineLoop.RunFrames(10);
            Assert.Empty(EngineLoop.Exceptions);
            Assert.True(MenuScene.Get<List<MissionTab>>(content, "_missionTabList")[MissionController.TAB_RIGHT].IsOn);
            Assert.Equal(new[] { MenuScene.WinStreakMissionId, MenuScene.GemMissionId, MenuScene.CardMissionId }, ShownMissionIds(content));
        }
    }
}
