using System.Collections;
using System.Collections.Generic;
using System.IO;
using FlatBuffers;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Model.MainMenu;
using Mana.Repository.MasterData;
using TeldaRel.RawAsset;
using UniRx;
using System.Reactive.Linq;
using Xunit;

namespace Mana.Tests.MasterData
{
    /// <summary>
    /// Master data as the game reads it: a dictionary table from the game server by the title's master data step, a
    /// FlatBuffers text table loaded from the raw assets, both read back through the repository and the master context.
    /// </summary>
    public class MasterDataTests
    {
        private class FolderStorage : IRawAssetStorage
        {
            public string Folder;
            public byte[] Read(string fileName) { return File.ReadAllBytes(Path.Combine(Folder, fileName)); }
        }

        private class PlainCrypter : ICrypter
        {
            public byte[] Decrypt(byte[] data) { return data; }
        }

        private static byte[] BannerTextTable(uint id, string param1, string param2)
        {
            var builder = new FlatBufferBuilder(256);
            int p1 = builder.CreateString(param1).Value;
            int p2 = builder.CreateString(param2).Value;
            int entry = BannerTextMasterRawEntry.CreateBannerTextMasterRawEntry(builder, id, p1, p2);
            int entries = BannerTextMasterRaw.CreateEntriesVector(builder, new[] { entry });
            builder.Finish(BannerTextMasterRaw.CreateBannerTextMasterRaw(builder, entries));
            return builder.SizedByteArray();
        }

        private static IDictionary BannerRow(uint id, int order)
        {
            return new Dictionary<string, object>
            {
                { "ID", (long)id }, { "ImagePath", "banner/" + id }, { "BannerType", 1 }, { "DisplayOrder", (long)order },
                { "StartedAt", "2026-01-01 00:00:00" }, { "EndedAt", "2027-01-01 00:00:00" },
            };
        }

        [Fact]
        public void BannerRepository_ReadsDictionaryTableAndFlatBuffersTextTable()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllBytes(Path.Combine(folder, "banner_text_ja"), BannerTextTable(7, "Spring", "Sale"));
            var loader = new RawAssetLoader(new FolderStorage { Folder = folder },
                new RawAssetIndex(new Dictionary<string, string> { { "BannerTextMaster.ja", "banner_text_ja" } }), new PlainCrypter());

            // A player's game started; then the rows given to the game server stand-in, read by the title's master data
            // step into the game's context; the text table read into that context from the raw assets above.
            Mana.Tests.Services.ServerSession.NewPlayer();
            Mana.Tests.Services.ServerSession.GiveMasters(new[] { new BannerMaster(new ArrayList { BannerRow(7, 3), BannerRow(8, 1) }) });
            Mana.Tests.Services.ServerSession.LoadMasters();
            var context = MasterContextMap.Default;
            System.Reactive.Linq.Observable.Wait(((BannerTextMasterAccessor)context.BannerTextMaster).LoadAsync(loader, "ja"));

            var repository = new BannerRepository(context);
            var banner = repository.CreateById(7);
            Assert.Equal("banner/7", banner.ImagePath);
            Assert.Equal(3, banner.DisplayOrder);
            Assert.Equal("Spring", banner.Param1);
            Assert.Equal("Sale", banner.Param2);

            // Row 8 has no text row: in a debug build its texts name the missing ID.
            Assert.Contains("ID:8", repository.CreateById(8).Param1);
            Assert.Equal(2, repository.CreateAll().Count);

            // An unknown ID is refused by the repository's own check.
            var error = Assert.Throws<SystemException>(() => repository.CreateById(99));
            Assert.Contains("99", error.Message);
        }
    }
}
