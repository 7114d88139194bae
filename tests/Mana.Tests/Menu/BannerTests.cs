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
using Mana.Tests.Services;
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
        private const uint MissionBannerId = 7;
        private const uint GachaBannerId = 8;
        private const uint EndedBannerId = 9;
        private const uint UpcomingBannerId = 10;

        public BannerTests()
        {
            MainMenuSceneTests.NewDevice();
        }

        public void Dispose()
        {
            MainMenuSceneTests.LeaveScene();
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

        private static List<uint> ShownMissionIds(MissionContentContainer content)
        {
            return MenuScene.Get<Transform>(content, "_missionScrollParent").GetComponentsInChildren<MissionListContainer>(true)
                .Where(row => row.gameObject.activeSelf)
                .Select(row => row.UserMissionModel.MissionID).OrderBy(id => id).ToList();
        }

        [Fact]
        public void Landing_ShowsARowPerBannerOnNow_TheMissionBannersTapOpensTheMissionPageOnItsTab()
        {
            MenuScene.NewPlayer();
            MainMenuSceneTests.LoadMenuMasters();
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);
            // Banner times are JST: two on now (a mission banner for the main missions' tab, a gacha banner), one ended
            // an hour ago, one opening tomorrow. A new player is a beginner, and these are beginners' banners.
            var now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            ServerSession.GiveMasters(new[]
            {
                new BannerMaster(new ArrayList
                {
                    BannerRow(MissionBannerId, BannerType.Mission, now.AddDays(-1), now.AddDays(7)),
                    BannerRow(GachaBannerId, BannerType.Gacha, now.AddDays(-1), now.AddDays(7)),
                    BannerRow(EndedBannerId, BannerType.Gacha, now.AddDays(-7), now.AddHours(-1)),
                    BannerRow(UpcomingBannerId, BannerType.Gacha, now.AddDays(1), now.AddDays(7)),
                }),
            });
            ServerSession.LoadMasters();
            LoadBannerTexts((MissionBannerId, MissionController.TAB_RIGHT.ToString()), (GachaBannerId, string.Empty), (EndedBannerId, string.Empty), (UpcomingBannerId, string.Empty));

            var scene = MainMenuSceneTests.Land();
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));

            // The landing's banner container shows a row for each banner on now, in display order, with its image.
            var transition = MenuScene.Get<MainMenuTransitionController>(scene, "_transitionController");
            var container = MenuScene.Get<BannerContainer>(transition, "_bannerContainer");
            var banners = MenuScene.Get<Transform>(container, "_scrollParentTransform").GetComponentsInChildren<Banner>(true);
            Assert.Equal(new[] { "banner_" + MissionBannerId + "_", "banner_" + GachaBannerId + "_" },
                banners.Select(b => MenuScene.Get<UnityEngine.UI.RawImage>(b, "_bannerImage").texture.name.Substring(0, 9)));

            // The mission banner's tap opens the mission page on the tab it names: the main missions still to play.
            var content = MenuScene.Get<MissionContentContainer>(MenuScene.Get<MissionController>(transition, "_missionController"), "_missionSceneContentContainer");
            Assert.Empty(ShownMissionIds(content));
            banners[0].OnClickBanner();
            EngineLoop.RunFrames(10);
            Assert.Empty(EngineLoop.Exceptions);
            Assert.True(MenuScene.Get<List<MissionTab>>(content, "_missionTabList")[MissionController.TAB_RIGHT].IsOn);
            Assert.Equal(new[] { MenuScene.WinStreakMissionId, MenuScene.GemMissionId, MenuScene.CardMissionId }, ShownMissionIds(content));
        }
    }
}
