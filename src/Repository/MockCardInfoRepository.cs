/*
 * Builds card info objects from JSON fixture tables rather than from a live store. The constructor
 * loads six mock master repositories, each from the fixture of the same name. CreateByCardId joins
 * them by following IDs: the card gives a status ID, and the status gives the tribe, skill and
 * alliance IDs. After CacheForTest, CreateAll returns the supplied list and CreateByCardId answers
 * from a map built on it. The filtered list methods all build on CreateAll.
 */
using System.Linq;
using System.Collections.Generic; 
using Mana.Repository;
using Mana.Repository.MasterData.Mock;
using Mana.Repository.MasterData;
using Mana.Model;
using Mana.Model.MasterData;
using Mana.Model.Card;
using Mana.Model.Battle.Skill;
using MIDEFEN;

namespace Mana.Repository
{
	public class MockCardInfoRepository : ICardInfoRepository
	{
		private MockCardRepository _cardRepository;
		private MockCardStatusRepository _cardStatusRepository;
		private MockCardTribeRepository _cardTribeRepository;
		private MockSkillRepository _skillRepository;
		private MockSkillKeywordRepository _skillKeywordRepository;
		private MockAllianceRepository _allianceRepository;

		/// <summary>
		/// Set only by CacheForTest; while null, CreateAll rebuilds every card from the fixtures.
		/// </summary>
		private List<CardInfo> _cachedCardInfoList;
		Dictionary<uint, CardInfo> _cardIdToCardInfoMap;

		public MockCardInfoRepository()
		{
			_cardRepository = new MockCardRepository();
			_cardRepository.PutFixtures("CardMaster");

			_cardStatusRepository = new MockCardStatusRepository();
			_cardStatusRepository.PutFixtures("CardStatusMaster");

			_cardTribeRepository = new MockCardTribeRepository();
			_cardTribeRepository.PutFixtures("CardTribeMaster");

			_skillRepository = new MockSkillRepository();
			_skillRepository.PutFixtures("SkillMaster");

			_skillKeywordRepository = new MockSkillKeywordRepository();
			_skillKeywordRepository.PutFixtures("SkillKeywordMaster");

			_allianceRepository = new MockAllianceRepository();
			_allianceRepository.PutFixtures("AllianceMaster");
		}

		public CardInfo CreateByCardId(uint id)
		{
			if (id == 0)
			{
				return null;
			}
			// Only IDs in the list given to CacheForTest hit here. Any other ID is built from the
			// fixtures, even after caching.
			if (_cardIdToCardInfoMap != null && _cardIdToCardInfoMap.ContainsKey(id))
			{
				return _cardIdToCardInfoMap[id];
			}
			CardModel cardModel = _cardRepository.CreateById(id);
			CardStatusModel cardStatusModel = _cardStatusRepository.CreateById(cardModel.CardStatusId);
			CardTribeModel tribeModel = _cardTribeRepository.CreateById(cardStatusModel.TribeId);
			// Zero skill IDs are dropped as empty slots. The keyword dictionary is rebuilt for
			// each skill, and ToDictionary throws if two keywords share a key.
			List<BattleSkill> skillList = cardStatusModel.SkillIdList
					.Where(skillId => skillId != 0)
					.Select(skillId => new BattleSkill(
							_skillRepository.CreateById(skillId),
							_skillKeywordRepository.CreateAll().ToDictionary(e => e.Key, e => e)
					)).ToList();
			AllianceModel allianceModel = _allianceRepository.CreateById(cardStatusModel.AllianceId);
			CardInfo ret = new CardInfo(cardModel, cardStatusModel, tribeModel, skillList, allianceModel);
			return ret;
		}

		public void CacheForTest(List<CardInfo> cardInfoList)
		{
			_cachedCardInfoList = cardInfoList;
			// The caller's list object is kept as is, so later changes to it show in CreateAll but
			// not in the ID map. ToDictionary throws on a duplicate card ID.
			_cardIdToCardInfoMap = cardInfoList.ToDictionary(cardInfo => cardInfo.ID, cardInfo => cardInfo);
		}

		public List<CardInfo> CreateAll()
		{
			if (_cachedCardInfoList != null)
			{
				return _cachedCardInfoList;
			}
			return _cardRepository.CreateAll().
			Select(delegate (CardModel cardModel){
				return CreateByCardId(cardModel.ID);
			}).ToList();
		}

		public List<CardInfo> CreateUsableAll()
		{
			return CreateAll().Where(cardInfo => cardInfo.IsUserUsable && cardInfo.IsReleased).ToList();
		}

		public List<CardInfo> CreateForRandomizedSkillAll(bool shouldIncludeTitans = false)
		{
			// Titans-alliance cards are excluded unless shouldIncludeTitans is true. A card must
			// also be both released and searchable.
			return CreateAll().Where(cardInfo => (shouldIncludeTitans || cardInfo.AllianceId != Config.ALLIANCE_TITANS_ID) && cardInfo.IsReleased && cardInfo.IsSearchable).ToList();
		}
	}
}
