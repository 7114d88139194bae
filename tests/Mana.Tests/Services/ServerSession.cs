using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Framework.GameComponent;
using Mana.Framework.Login;
using Mana.Framework.Login.Process;
using Mana.Framework.UI;
using Mana.Model.Card;
using Mana.Repository;
using TeldaRel.RawAsset;
using TeldaRel.Transaction;
using UniRx;
using UnityEngine;
using Xunit;

namespace Mana.Tests.Services
{
    /// <summary>
    /// A player on the game server stand-in, as the game starts one: the title's steps behind its genuine check
    /// (login, master data from the server, the first data and missions, the gem balance). The master rows are the
    /// test's input, given to the server stand-in. Answers come on the next frames, so waiting runs the engine loop.
    /// </summary>
    internal static class ServerSession
    {
        private static readonly string s_servers = Path.Combine(Path.GetTempPath(), "mana-tests-servers-" + System.Guid.NewGuid().ToString("N"));
        private static int s_masterVersion;

        public static string[] PlayerDataKeys()
        {
            return TransactionSetting.PlayerClassFullNames
                .Select(name => name.Substring(name.LastIndexOf('.') + 1) + TransactionSetting.PlayerClassPrefix)
                .ToArray();
        }

        /// <summary>
        /// A new player through the title's steps, the server holding no master data but the title a new player starts
        /// with (so the player has a profile and nothing else); the test lays its own tables after.
        /// </summary>
        public static uint NewPlayer()
        {
            return NewPlayer(new TeldaRel.Transaction.Dao[] { new TitleMaster(new ArrayList { MasterRows.Row(("ID", 1L), ("IsInitialUnlocked", true)) }) });
        }

        /// <summary>
        /// A new player through the title's steps, on a new start of the game: the server holds these master
        /// tables (and no others); login, the audio channels and master data, first data and missions, as the title runs them.
        /// </summary>
        public static uint NewPlayer(IEnumerable<TeldaRel.Transaction.Dao> masters)
        {
            NewStart();
            GiveMasters(masters);
            var reporter = GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter;
            Wait(GameSingleton<LoginManager>.Instance.ExecuteLogin(reporter));
            Wait(Observable.FromCoroutine(GameSingleton<Mana.Framework.Audio.AudioSystem>.Instance.PrepareChannels));
            Wait(GameSingleton<LoginManager>.Instance.ExecuteStartup(reporter));
            Wait(new InitializePlayerDataProcess().Execute());
            return SakashoServer.PlayerId;
        }

        /// <summary>
        /// A new start of the game on a new device, with nothing on the servers: the engine loop, the server stand-in,
        /// the loaded master data and the device's player id are forgotten. The servers are this test run's own folders:
        /// the raw assets (the master data's text tables, with no rows) and the master data, which holds none.
        /// </summary>
        public static void NewStart()
        {
            // A new start of the program: what an earlier main menu left registered (its header's currency callback) is gone.
            Mana.Tests.Menu.MainMenuSceneTests.LeaveScene();
            EngineLoop.Reset();
            TransactionManager.Reset();
            SakashoServer.Reset();
            MasterContextMap.UnloadAll();
            CardInfoRepository.CacheClear();
            CardInfo.SetCardInfoRepository(new CardInfoRepository());
            PlayerPrefs.DeleteKey(GetOrCreatePlayerDataProcess.PLAYER_ID_KEY);
            // The game's text tables (the login reports its steps in them): the start's, unless the test uses its own.
            if (Resources.RootPath.Length == 0)
            {
                Mana.Start.Program.UseResources();
            }
            _UseRawAssets();
            SakashoMasterData.Folder = Path.Combine(s_servers, "masters");
            if (Directory.Exists(SakashoMasterData.Folder))
            {
                Directory.Delete(SakashoMasterData.Folder, true);
            }
            Directory.CreateDirectory(SakashoMasterData.Folder);
        }

        /// <summary>
        /// The server stand-in holds these master tables (each replaces the table of its type), under a new version.
        /// </summary>
        public static void GiveMasters(IEnumerable<TeldaRel.Transaction.Dao> masters)
        {
            foreach (var master in masters)
            {
                var rows = new ArrayList(master.ToDict().Values.Cast<object>().ToList());
                File.WriteAllText(Path.Combine(SakashoMasterData.Folder, master.GetType().FullName + ".json"), MiniJSON.Json.Serialize(rows));
            }
            File.WriteAllText(Path.Combine(SakashoMasterData.Folder, SakashoMasterData.VersionFileName), (++s_masterVersion).ToString());
        }

        /// <summary>The title's master data step again (a later start of the game), reading what the server holds now.</summary>
        public static void LoadMasters()
        {
            // A later start downloads the raw assets again (the text tables the server holds now).
            UnityEngine.Object.DestroyImmediate(RawAssetHolder.Instance.gameObject);
            MasterContextMap.UnloadAll();
            CardInfoRepository.CacheClear();
            Wait(GameSingleton<LoginManager>.Instance.ExecuteStartup(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter));
        }

        /// <summary>
        /// The raw asset server holds this text table of the master context with the rows of this FlatBuffers table (the
        /// test's input), in each language's variant; the next start (LoadMasters) reads it. A new start's server holds
        /// it with no rows again. A variant given: in that language's only.
        /// </summary>
        public static void GiveTexts(string table, byte[] flatBuffer, string only = null)
        {
            foreach (string variant in only == null ? s_variants : new[] { only })
            {
                _WriteRawAsset(table, variant, flatBuffer);
            }
            s_givenTexts.Add(table);
        }

        private static readonly HashSet<string> s_givenTexts = new HashSet<string>();

        private static readonly string[] s_variants = new[] { SystemLanguage.Japanese, SystemLanguage.English }.Select(LocalizationManager.GetLanguageString).ToArray();

        /// <summary>The table's file on the raw asset server (its name returned), scrambled with the game's key.</summary>
        private static string _WriteRawAsset(string table, string variant, byte[] flatBuffer)
        {
            string fileName = table.ToLowerInvariant() + "_" + variant;
            File.WriteAllBytes(Path.Combine(RawAssetSettings.ServerFolder, fileName), new Crypter(RawAssetSettings.Key).Encrypt(flatBuffer));
            return fileName;
        }

        /// <summary>
        /// The raw asset server of this test run (in its default folder): every text table of the master context with no
        /// rows, in each language's variant, and the index naming them, scrambled with the game's key as the server keeps them.
        /// </summary>
        private static void _UseRawAssets()
        {
            string folder = RawAssetSettings.ServerFolder;
            FlatBuffers.FlatBufferBuilder empty = new FlatBuffers.FlatBufferBuilder(64);
            empty.StartObject(1);
            empty.Finish(empty.EndObject());
            if (Directory.Exists(folder))
            {
                // Made already: made again only where a test gave a table its rows.
                if (s_givenTexts.Count == 0)
                {
                    return;
                }
                Directory.Delete(folder, true);
                s_givenTexts.Clear();
            }
            Crypter crypter = new Crypter(RawAssetSettings.Key);
            Directory.CreateDirectory(folder);
            Dictionary<string, object> index = new Dictionary<string, object>();
            Mana.MasterContext.DefaultMasterContext context = new Mana.MasterContext.DefaultMasterContext();
            foreach (System.Reflection.PropertyInfo property in typeof(Mana.MasterContext.DefaultMasterContext).GetProperties())
            {
                object accessor = property.GetIndexParameters().Length == 0 ? property.GetValue(context) : null;
                for (System.Type t = accessor == null ? null : accessor.GetType(); t != null; t = t.BaseType)
                {
                    if (!t.IsGenericType || t.GetGenericTypeDefinition() != typeof(MIDEFEN.Repository.FlatBuffersAccessorBase<,,>))
                    {
                        continue;
                    }
                    string table = t.GetGenericArguments()[0].Name;
                    foreach (string variant in s_variants)
                    {
                        index[RawAssetIndex.Key(table, variant)] = _WriteRawAsset(table, variant, empty.SizedByteArray());
                    }
                }
            }
            File.WriteAllBytes(Path.Combine(folder, RawAssetSettings.IndexName), crypter.Encrypt(System.Text.Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(index))));
        }

        /// <summary>The server holds this device's player (signed in: a new player on a new start) as one who finished the first-play tutorial.</summary>
        public static void FinishedTutorial()
        {
            Wait(GameSingleton<LoginManager>.Instance.ExecuteLogin(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter));
            var tx = new MIDEFEN.Repository.StorableDaoTransaction();
            new Mana.Service.Tutorial.TutorialProgressService().StoreTutorialStep(tx, Mana.GameComponent.Tutorial.TutorialManager.COMPLETED_TUTORIAL_STEP);
            Wait(tx.Commit());
        }

        /// <summary>Reads the player's tables from the server again (what a later start of the game sees).</summary>
        public static void LoadPlayerData()
        {
            Wait(HeapManager.CreateLoadPlayerDataJob(PlayerDataKeys(), "LoadPlayerData"));
        }

        /// <summary>Runs frames until the observable ends; returns its last value or throws its error.</summary>
        public static T Wait<T>(IObservable<T> observable)
        {
            T result = default(T);
            System.Exception error = null;
            bool done = false;
            observable.Subscribe(value => result = value, e => { error = e; done = true; }, () => done = true);
            EngineLoop.RunUntil(() => done, 100);
            Assert.True(done, "no answer from the server stand-in");
            if (error != null)
            {
                throw error;
            }
            return result;
        }
    }
}
