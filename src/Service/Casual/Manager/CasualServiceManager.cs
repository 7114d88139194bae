/*
 * Holds the services and repositories used for casual play, as properties only this class can set.
 * Initialize creates all of them and must run before any is read, since each is null until then.
 * Most repositories are built on MasterContextMap.Default, while BattleBackgroundRepository takes
 * no arguments and DeckService receives null.
 */
using Mana.Repository.MasterData;
using Mana.Service;
using Mana.Service.Casual.Manager;
using Mana.Service.Deck;

namespace Mana.Service.Casual.Manager
{
	public class CasualServiceManager
	{
		public DeckService DeckService { get; private set; }
		public GuardianService GuardianService { get; private set; }
		public PvpCpuService PvpCpuService { get; private set; }
		public UserProfileService UserProfileService { get; private set; }
		public BattleBackgroundRepository BattleBackgroundRepository { get; private set; }
		public TipsRepository TipsRepository { get; private set; }
		public TutorialBattleAnimationRepository TutorialAnimationRepository { get; private set; }
		public SkillRepository SkillRepository { get; private set; }
		public SkillKeywordRepository SkillKeywordRepository { get; private set; }

		/// <summary>
		/// Calling this again replaces every property with a new instance.
		/// </summary>
		public void Initialize()
		{
			this.DeckService = new DeckService(null);
			this.GuardianService = new GuardianService();
			this.PvpCpuService = new PvpCpuService();
			this.UserProfileService = new UserProfileService();
			this.TipsRepository = new TipsRepository(MasterContextMap.Default);
			this.BattleBackgroundRepository = new BattleBackgroundRepository();
			this.TutorialAnimationRepository = new TutorialBattleAnimationRepository(MasterContextMap.Default);
			this.SkillRepository = new SkillRepository(MasterContextMap.Default);
			this.SkillKeywordRepository = new SkillKeywordRepository(MasterContextMap.Default);
		}
	}
}
