using System.IO;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.Model.Mission;
using Mana.Repository.PlayerData;
using Mana.Service;
using Mana.Service.GameApplication;
using Mana.Tests.Battle;
using MIDEFEN.Repository;
using UnityEngine;
using Xunit;

namespace Mana.Tests.Services
{
    public class PlayerServiceTests
    {
        /// <summary>
        /// A new player's data as the title makes it: profile, decks, cards, titles, guardians, missions; the server
        /// holds the services' master data and these tables.
        /// </summary>
        internal static uint NewInitializedPlayer(params TeldaRel.Transaction.Dao[] masters)
        {
            return ServerSession.NewPlayer(ServicesMasterData.Tables().Concat(masters));
        }

        [Fact]
        public void UserDataInit_ProfileAndInitialMissions_AreSavedForTheNewPlayer()
        {
            var playerId = NewInitializedPlayer();

            Assert.NotEmpty(new UserProfileRepository().CreateAll());
            var profile = new UserProfileService().CreateCurrentUserProfile();
            Assert.Equal(playerId, profile.UserProfileModel.SakashoUserId);
            Assert.Equal(1u, profile.CurrentTitleModel.ID);
            Assert.Equal(0, profile.UserProfileModel.DustNum);

            var deck = new Mana.Service.Deck.DeckService().CreateAllUserDeckList().Single();
            Assert.Equal(new uint[] { BattleMasterData.Soldier, BattleMasterData.Soldier, BattleMasterData.Giant }, deck.CardIdList);
            Assert.Equal(2, new UserCardPossessionRepository().CreateByCardId(BattleMasterData.Soldier).Num);
            Assert.Equal(Mana.Model.Config.INITIAL_USABLE_GUARDIAN_ID_LIST.Count, new UserUsableGuardianRepository().CreateAll().Count);

            var mission = new UserMissionRepository(new Mana.Repository.MasterData.MissionRepository(MasterContextMap.Default))
                .GetByMissionId(ServicesMasterData.DeckSaveMissionId);
            Assert.Equal(MissionStatus.Unlocked, mission.MissionStatus);
            Assert.Equal(0, mission.CurrentNum);

            // Dust given through the profile service is saved with the profile.
            var tx = new StorableDaoTransaction();
            new UserProfileService().GiveDust(30, tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
            Assert.Equal(30, new UserProfileService().GetUserProfileModel().DustNum);
        }

        [Fact]
        public void CacheClear_DeletesTheDeviceCacheAndTheRecordedVersion()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            Application.persistentDataPath = Path.Combine(folder, "persistent");
            var assets = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "assets")).FullName;
            var checker = new ApplicationVersion.VersionChecker(new ApplicationVersion.VersionAccessor(), PreferenceAccessor.PreferenceAccessor.Instance);
            checker.Updated();
            Assert.False(checker.IsChanged);

            ServerSession.Wait(new CacheClearService().Execute());

            Assert.False(Directory.Exists(assets));
            Assert.True(checker.IsChanged);
        }
    }
}
