/*
 * Builds CardInfo models by joining the card, card status, tribe, alliance and skill master rows
 * for a card ID, and keeps every built CardInfo in a static dictionary keyed by card ID that all
 * instances share. CreateByCardId is the one builder: CreateAll runs it for each card row, and
 * each filter method starts from CreateAll and narrows that list. CacheAll fills the shared
 * dictionary once through a throwaway instance, and CacheClear empties it so CacheAll can run
 * again. Each instance also loads every skill keyword model into its own map when it is
 * constructed.
 */
namespace Mana.Repository
{
    
    using Mana.Model.Battle.Skill;
    using Mana.Model.MasterData;
    using Mana.Repository.MasterData;
    using UnityEngine;
    
    using System.Collections.Generic;
    using System.Linq;

    using BattleSkill = Mana.Model.Battle.Skill.BattleSkill;
    using Mana.Model.Card;

    
    /// <summary>
    /// CardInfoRepository
    /// カードID → CardInfo モデル リポジトリー クラス
    /// </summary>
    public class CardInfoRepository : ICardInfoRepository
    {
        private CardRepository              _cardRepository;
        private CardStatusRepository        _cardStatusRepository;
        private CardTribeRepository         _cardTribeRepository;
        private SkillRepository             _skillRepository;
        private SkillKeywordRepository      _skillKeywordRepository;
        private AllianceRepository          _allianceRepository;
        /// <summary>
        /// Keyword key to keyword model; the same map is handed to every BattleSkill this instance
        /// builds.
        /// </summary>
        private Dictionary<string, SkillKeywordModel> _keyToSkillKeywordModelMap = new Dictionary<string, SkillKeywordModel>();

        public CardInfoRepository()
        {            
            this._cardRepository 		= new CardRepository        ( MasterContextMap.Default );
            this._cardStatusRepository 	= new CardStatusRepository  ( MasterContextMap.Default );
            this._cardTribeRepository 	= new CardTribeRepository   ( MasterContextMap.Default );
            this._skillRepository 		= new SkillRepository       ( MasterContextMap.Default );
            this._allianceRepository 	= new AllianceRepository    ( MasterContextMap.Default );
            this._skillKeywordRepository = new SkillKeywordRepository( MasterContextMap.Default );
            // Replaces the empty initial map; ToDictionary throws if two keyword models share a
            // Key.
            this._keyToSkillKeywordModelMap = this._skillKeywordRepository.CreateAll().ToDictionary(e => e.Key, e => e);
        }
        
        /// <summary>
        /// Static, so one successful CacheAll covers every instance until CacheClear resets it.
        /// </summary>
        private static bool _isCachedAll = false;
        
        /// <summary>
        /// Shared by all instances; CreateByCardId returns a hit from here without reading the
        /// masters again, so a cached card keeps its old data until CacheClear.
        /// </summary>
        private static Dictionary<uint, CardInfo> _cardIdToCardInfoMap = new Dictionary<uint, CardInfo>();

        public static void CacheAll()
        {
            if (_isCachedAll) return;
            
            // The returned list is discarded; only the cache entries written by CreateByCardId are
            // kept.
            new CardInfoRepository().CreateAll();   // キャッシュ化

            _isCachedAll = true;
        }
        
        public static void CacheClear()
        {
            _cardIdToCardInfoMap.Clear();
            // Clearing the flag together with the map lets the next CacheAll rebuild everything.
            _isCachedAll = false;
        }
        
        /// <summary>
        /// Each call builds a new instance and reloads the keyword map, but the card cache is
        /// shared.
        /// </summary>
        public static CardInfoRepository GetRepository()
        {
            return new CardInfoRepository();
        }

        public virtual CardInfo CreateByCardId(uint id)
        {
            // ID 0 returns null and is never cached.
            if (id == 0) return null;
            
            if (_cardIdToCardInfoMap.ContainsKey(id))
            {
                return _cardIdToCardInfoMap[id];
            }

            var cardModel = this._cardRepository.CreateById(id);
            
            MANA_ASSERT.IsNotNull(cardModel, "cardModel not found by cardId = " + id);

            var cardStatusModel = this._cardStatusRepository.CreateById(cardModel.CardStatusId);

            MANA_ASSERT.IsNotNull(cardStatusModel, "cardStatusModel not found by cardStatusId = " + cardModel.CardStatusId + " : cardId = " + id);

            var cardTribeModel = this._cardTribeRepository.CreateById(cardStatusModel.TribeId);

            MANA_ASSERT.IsNotNull(cardTribeModel, "cardTribeModel not found by tribeId = " + cardStatusModel.TribeId + " : cardStatudId = " + cardStatusModel.ID + " : cardId = " + id);

            // The alliance result is not asserted; AllianceRepository.CreateById returns null for
            // alliance ID 0, so such a card gets a null alliance model.
            var allianceModel = this._allianceRepository.CreateById(cardStatusModel.AllianceId);

            // Zero skill IDs are skipped and order is kept; for example a SkillIdList of {12, 0,
            // 5} yields two BattleSkills, for 12 and then 5.
            var battleSkillModelList = cardStatusModel.SkillIdList.Where(skillId => skillId != 0).Select(skillId => new BattleSkill(this._skillRepository.CreateById(skillId), this._keyToSkillKeywordModelMap)).ToList();
            
            // カード情報モデル、生成
            var cardInfo = new CardInfo(cardModel, cardStatusModel, cardTribeModel, battleSkillModelList, allianceModel);
            
            // キャッシュを生成
            _cardIdToCardInfoMap[cardInfo.ID] = cardInfo;

            // The local is never read; the getter call alone is what matters, and it runs after
            // the card is already in the cache.
            var description = cardInfo.Description;    // キーワードのDescription追加のためここで一旦アクセスしておく

            return cardInfo;
        }

        /// <summary>
        /// 全てのカード情報モデルを生成して返す
        /// </summary>
        /// <returns></returns>
        public List<CardInfo> CreateAll()
        {
            // Cards already cached come straight from the dictionary, so only missing cards are
            // built.
            return this._cardRepository.CreateAll()
                                .Select(cardModel =>
                                    {
                                        return CreateByCardId(cardModel.ID);
                                    }).ToList();
        }

        /// <summary>
        /// ユーザーが使用可能なカードの情報モデル一覧を返す。
        /// </summary>
        /// <returns></returns>
        public List<CardInfo> CreateUsableAll()
        {
            // A card must be both user usable and released to be kept.
            return CreateAll()
                .Where(cardInfo => cardInfo.IsUserUsable && cardInfo.IsReleased)    // 使用可能なカードの情報のみ
                .ToList();
        }
        
        /// <summary>
        /// アリーナ専用カードの一つを除いたユーザーが使用可能なカードの情報モデル一覧を返す。
        /// </summary>
        /// <returns></returns>
        public List<CardInfo> CreateForArenaReward()
        {
            var userUsableCardInfos = CreateUsableAll();
            
            return userUsableCardInfos
                .Where(cardInfo => cardInfo.ExpansionId != Mana.Model.Config.REWARD_EXPANSION_ID)   // アリーナ専用のカードは除く
                .Where(cardInfo => cardInfo.IsCraftable)    // クラフト対象外のカードは除く
                .ToList();
        }

        /// <summary>
        /// ピックフェイズでプレイヤーが選ぶためのカード一式を作成
        /// </summary>
        /// <returns></returns>
        public List<CardInfo> CreateForArenaPick(uint userSelectedAllianceId)
        {
            // Starts from the usable list, so released and user-usable checks already apply before
            // these filters.
            var userUsableCardInfos = CreateUsableAll();

            // ピックでは同陣営以外なうえ特殊カードなどを除外
            return userUsableCardInfos
                .Where(cardInfo => cardInfo.IsNormal)   // 通常カードのみ
                .Where(cardInfo => cardInfo.ExpansionId != Mana.Model.Config.REWARD_EXPANSION_ID)   // アリーナ専用のカードはピックで選ばせないように除く
                .Where(cardInfo => cardInfo.AllianceId == 7 || cardInfo.AllianceId == userSelectedAllianceId)    // 無色もしくは指定した陣営のカードのみ
                .Where(cardInfo => !cardInfo.IsAwakening())    // 覚醒させるカードでなく
                .Where(cardInfo => !cardInfo.IsBanned())    // BANカードでない
                .ToList();
        }

        /// <summary>
        /// Unlike the other filters, this starts from CreateAll without the user-usable check, and
        /// it requires IsSearchable; Titans cards are dropped unless shouldIncludeTitans is true.
        /// </summary>
        public List<CardInfo> CreateForRandomizedSkillAll(bool shouldIncludeTitans = false)
        {
            var cardInfos = CreateAll();

            return cardInfos.Where(cardInfo => (shouldIncludeTitans || cardInfo.AllianceId != Mana.Model.Config.ALLIANCE_TITANS_ID) && cardInfo.IsReleased && cardInfo.IsSearchable && !cardInfo.IsBanned()).ToList();
        }
    }
}
