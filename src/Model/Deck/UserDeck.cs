/*
 * Holds one player deck as a list of card ids together with its alliance, guardian, name and last
 * battle time, and answers deck-building questions about it. Each card id and most scalar values
 * sit in guard wrapper objects and are unwrapped when read. Counts by card id, card status id,
 * card type and cost bucket are built lazily on first query and cached. Every method that changes
 * the card list calls _ClearCache afterwards so the next query rebuilds from the current list.
 * Alliance and guardian master data are loaded through repositories on first access and kept for
 * the life of the object.
 */
using GuardProperty;
using Mana.MasterContext;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Mana.Model.Deck
{

    public class UserDeck
    {
        /// <summary>
        /// Every parameter is optional, so a deck can be created empty with id 0, alliance 0 and no
        /// cards.
        /// </summary>
        public UserDeck(uint id = 0, string name = "", uint allianceId = 0, uint guardianId = 0, List<uint> cardIdList = null, string lastBattleDateTime = "")
        {
            this.ID = id;
            this.Name = name;
            // The guard fields are created by their field initializers before this body runs, so
            // these setters write into existing guard objects.
            this.AllianceId = allianceId;
            this.GuardianId = guardianId;
            // Each id is wrapped in its own GuardUint; a null list gives an empty deck rather than
            // a null field.
            this._cardIdList = cardIdList != null ? cardIdList.Select((uint cardId) => { return new GuardUint(cardId); }).ToList() : new List<GuardUint>();
            // An empty or null time becomes the text of a zero-tick DateTime, formatted with the
            // current culture.
            this.LastBattleDateTime = string.IsNullOrEmpty(lastBattleDateTime) ? new DateTime(0L).ToString() : lastBattleDateTime;
        }


        /// <summary>
        /// Copies the stored model's values into a new deck by chaining to the main constructor.
        /// </summary>
        public UserDeck(UserDeckModel userDeckModel) : this(userDeckModel.ID, userDeckModel.Name, userDeckModel.AllianceId, userDeckModel.GuardianId, userDeckModel.CardIds.ToList(), userDeckModel.LastBattleDateTime)
        {
        }


        public uint ID
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            set;
        }

        public uint AllianceId
        {
            get
            {
                return _AllianceId;
            }
            set
            {
                _AllianceId.Value = value;
            }
        }

        public uint GuardianId
        {
            get
            {
                return _GuardianId;
            }
            set
            {
                _GuardianId.Value = value;
            }
        }

        public ReadOnlyCollection<uint> CardIdList
        {
            get
            {
                // Builds a fresh unwrapped copy on every read, so callers cannot change the deck
                // through the returned collection.
                return this._cardIdList.Select((GuardUint cardId) => { return cardId.Value; }).ToList().AsReadOnly();
            }
        }

        public string LastBattleDateTime 
        {
            get
            {
                return _LastBattleDateTime;
            }
            set
            {
                _LastBattleDateTime.Value = value;
            }
        }

        public UserDeckModel UserDeckModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Requires the exact configured count, unlike IsReachedMaxDeckCardNum, which only checks
        /// against the maximum.
        /// </summary>
        public bool IsValidDeckCardNum { get { return this._cardIdList.Count == Config.VALID_DECK_CARD_NUM; } }

    #region for Cache
        Dictionary<CardType, int> _cardTypeToNumMapCache;
        /// <summary>
        /// Card count per CardType, built once from the current list and reset by _ClearCache; a
        /// type with no cards has no key.
        /// </summary>
        private Dictionary<CardType, int> _CardTypeToNumMapCache
        {
            get 
            {
                if (_cardTypeToNumMapCache == null)
                {
                    _cardTypeToNumMapCache = this._cardIdList.GroupBy((GuardUint cardId) => { return CardInfo.Create(cardId).CardType; })
                                                     .ToDictionary((IGrouping<CardType, GuardUint> grouping) =>
                                                     {
                                                         return grouping.Key;
                                                     },
                                                         (IGrouping<CardType, GuardUint> grouping) =>
                                                         {
                                                             return grouping.Count();
                                                         });
                }
                return _cardTypeToNumMapCache;
            }
        }

        Dictionary<int, Dictionary<CardType, int>> _costRangeToCardNumMapCache;
        private Dictionary<int, Dictionary<CardType, int>> _CostRangeToCardNumMapCache
        {
            get
            {
                if (_costRangeToCardNumMapCache == null)
                {
                    // Built by _CreateRangeToCardNumMap, so every bucket from the minimum to the
                    // maximum mana range has an entry even when the deck is empty.
                    _costRangeToCardNumMapCache = _CreateRangeToCardNumMap();
                }
                return _costRangeToCardNumMapCache;
            }
        }

        Dictionary<uint, int> _cardIdToCardNumMapCache;
        private Dictionary<uint, int> _CardIdToCardNumMapCache
        {
            get
            {
                if (_cardIdToCardNumMapCache == null)
                {
                    // Groups by the raw id, so copies of the same card collapse into one key with
                    // their count.
                    _cardIdToCardNumMapCache = this._cardIdList.GroupBy((GuardUint cardId) => { return cardId.Value; })
                                                     .ToDictionary((IGrouping<uint, GuardUint> grouping) =>
                                                     {
                                                         return grouping.Key;
                                                     },
                                                         (IGrouping<uint, GuardUint> grouping) =>
                                                         {
                                                             return grouping.Count();
                                                         });
                }
                return _cardIdToCardNumMapCache;
            }
        }

        Dictionary<uint, int> _cardStatusIdToCardNumMapCache;
        private Dictionary<uint, int> _CardStatusIdToCardNumMapCache
        {
            get
            {
                if (_cardStatusIdToCardNumMapCache == null)
                {
                    // Groups by status id, so distinct card ids sharing one status id are counted
                    // together.
                    _cardStatusIdToCardNumMapCache = this._cardIdList.GroupBy((GuardUint cardId) => { return CardInfo.Create(cardId).CardStatusId; })
                                                     .ToDictionary((IGrouping<uint, GuardUint> grouping) =>
                                                     {
                                                         return grouping.Key;
                                                     },
                                                         (IGrouping<uint, GuardUint> grouping) =>
                                                         {
                                                             return grouping.Count();
                                                         });
                }
                return _cardStatusIdToCardNumMapCache;
            }
        }

        AllianceModel _allianceModel;
        public AllianceModel AllianceModel
        {
            get
            {
                if (_allianceModel == null)
                {
                    // Loaded once from master data on first read; _ClearCache does not reset it.
                    _allianceModel = new AllianceRepository(MasterContextMap.Default).CreateById(this.AllianceId);
                }
                return _allianceModel;
            }
        }

        List<GuardianModel> _guardianModelList;
        public List<GuardianModel> GuardianModelList
        {
            get
            {
                if (_guardianModelList == null)
                {
                    // Holds every guardian of the deck's alliance, not just the selected one;
                    // loaded once and not reset by _ClearCache.
                    _guardianModelList = new GuardianRepository(MasterContextMap.Default).CreateByAllianceId(AllianceId);
                }
                return _guardianModelList;
            }
        }

        public GuardianModel SelectedGuardianModel
        {
            get
            {
                // Returns null when no guardian of the alliance has the deck's GuardianId.
                return this.GuardianModelList.FirstOrDefault((GuardianModel guardian) => { return guardian.ID == this.GuardianId; });
            }
        }

        public List<CardInfo> CardInfoList
        {
            get
            {
                return this._cardIdList.Select((GuardUint cardId) =>
                {
                    return CardInfo.Create(cardId);
                }).ToList();
            }
        }

        public List<CardInfo> UniqueCardInfoList
        {
            get
            {
                // Distinct relies on GuardUint equality, giving one CardInfo per different card id
                // in first-seen order.
                return this._cardIdList.Distinct().Select((GuardUint cardId) =>
                {
                    return CardInfo.Create(cardId);
                }).ToList();
            }
        }

        public bool IsReachedMaxDeckCardNum
        {
            get
            {
                return this._cardIdList.Count >= Config.MAX_DECK_CARD_NUM;
            }
        }

        List<CardInfo> _banCardInfoListCache;
        public List<CardInfo> BanCardInfoListCache
        {
            get
            {
                if (_banCardInfoListCache == null)
                {
                    // Filters the unique list, so a banned card appears once however many copies
                    // the deck holds.
                    _banCardInfoListCache = UniqueCardInfoList.Where((CardInfo cardInfo) => { return cardInfo.IsBanned(); }).ToList();
                }
                return _banCardInfoListCache;
            }
        }

    #endregion

        public static List<UserDeck> GetInstances(bool validAllianceOnly = false)
        {
            List<UserDeck> userDeckModels = new List<UserDeck>();

            List<UserDeckModel> userDeckModelList = new UserDeckRepository().CreateAll();

            foreach (UserDeckModel userDeckModel in userDeckModelList)
            {
                UserDeck userDeck = new UserDeck(userDeckModel);

                // A deck whose AllianceId is 0 is skipped only when the caller asks for valid
                // alliances.
                if (validAllianceOnly && !userDeck.HasAllianceId()) continue;

                userDeckModels.Add(userDeck);
            }

            return userDeckModels;
        }

        public int GetAllCardNum()
        {
            return this._cardIdList.Count;
        }

        public int GetCardNumByCardId(uint cardId)
        {
            // Ids not in the deck give 0 instead of throwing.
            if (!_CardIdToCardNumMapCache.ContainsKey(cardId))
            {
                return 0;
            }
            return _CardIdToCardNumMapCache[cardId];
        }

        public int GetCardNumByCardStatusId(uint cardStatusId)
        {
            if (!_CardStatusIdToCardNumMapCache.ContainsKey(cardStatusId))
            {
                return 0;
            }
            return _CardStatusIdToCardNumMapCache[cardStatusId];
        }

        public int GetCardNumByCardType(CardType cardType)
        {
            if (!_CardTypeToNumMapCache.ContainsKey(cardType))
            {
                return 0;
            }
            return _CardTypeToNumMapCache[cardType];
        }

        /// <summary>
        /// Indexes directly, so a cost range outside the configured range, or a card type other
        /// than Creature or Others, throws KeyNotFoundException.
        /// </summary>
        public int GetCardNumByCostRangeAndCardType(int costRange, CardType cardType)
        {
            return _CostRangeToCardNumMapCache[costRange][cardType];
        }

        /// <summary>
        /// Returns the largest total over all cost buckets, both card types summed; an empty deck
        /// gives 0.
        /// </summary>
        public int GetMaxCardNumOfCostRange()
        {
            int maxNum = 0;
            foreach (Dictionary<CardType, int> targetMap in _CostRangeToCardNumMapCache.Values)
            {
                int num = targetMap.Values.Sum();
                // For example, buckets summing to 2, 5 and 3 leave maxNum at 5.
                maxNum = maxNum < num ? num : maxNum;
            }

            return maxNum;
        }

        public bool HasAllianceId()
        {
            return this.AllianceId != 0;
        }

        public void AddCardId(uint cardId)
        {
            // The list is changed first and the caches dropped after, so no query can read counts
            // from before the change.
            _cardIdList.Add(new GuardUint(cardId));
            _ClearCache();
        }

        public bool RemoveCardId(uint cardId)
        {
            // List.Remove uses GuardUint equality and removes only the first matching copy; it
            // returns false when the id is absent, and the caches are cleared either way.
            bool result = _cardIdList.Remove(new GuardUint(cardId));
            _ClearCache();

            return result;
        }

        /// <summary>
        /// The limit applies per card status id, so with MaxNumInDeck 3, two copies of one id plus
        /// one of another id with the same status id already give 3 and block a fourth.
        /// </summary>
        public bool CanAddCard(CardInfo cardInfo)
        {
            return GetCardNumByCardStatusId(cardInfo.CardStatusId) < cardInfo.MaxNumInDeck;
        }


        /// <summary>
        /// Checks the exact card id, not the status id used by CanAddCard.
        /// </summary>
        public bool CanRemoveCard(CardInfo cardInfo)
        {
            return GetCardNumByCardId(cardInfo.ID) > 0;
        }

        public void CheckBanCardAndReplace()
        {
            // Replaces in place, so the deck keeps its size and card order; the replacement id is
            // not itself checked in this pass.
            for (int i = 0; i < _cardIdList.Count; i++)
            {
                CardInfo cardInfo = CardInfo.Create(_cardIdList[i]);
                if (cardInfo.IsBanned())
                {
                    this._cardIdList[i] = new GuardUint(cardInfo.ReplaceCardIdForBanned);
                }
            }
            _ClearCache();
        }

        public void CheckBanCardAndRemove()
        {
            // Builds a new list without banned cards, so the deck can shrink below the valid card
            // count.
            this._cardIdList = this._cardIdList.Where((GuardUint cardId) =>
            {
                CardInfo cardInfo = CardInfo.Create(cardId);
                return !cardInfo.IsBanned();
            }).ToList();
            _ClearCache();
        }

        public bool HasInvalidDeckGuardianIdCard ()
        {
            // Builds the full CardInfoList on every call, since this check is not cached.
            return this.CardInfoList.Any((CardInfo cardInfo) =>
            {
                return !cardInfo.IsValidDeckGuardianId(this.GuardianId);
            });
        }

        public List<CardInfo> GetInvalidDeckGuardianIdCardList()
        {
            return this.CardInfoList.Where((CardInfo cardInfo) =>
            {
                return !cardInfo.IsValidDeckGuardianId(this.GuardianId);
            }).ToList();
        }

    #region for Cache

        /// <summary>
        /// Puts each card into one cost bucket and counts it by its deck-summary card type.
        /// </summary>
        private Dictionary<int, Dictionary<CardType, int>> _CreateRangeToCardNumMap()
        {
            Dictionary<int, Dictionary<CardType, int>> rangeToCardNumMap = new Dictionary<int, Dictionary<CardType, int>>();

            for (int i = Config.MIN_MANA_CURVE_RANGE; i <= Config.MAX_MANA_CURVE_RANGE; i++)
            {//Initialize
                // Only Creature and Others are keyed, so cards whose summary type is anything else
                // are left out of these counts.
                Dictionary<CardType, int> cardTypeToCardNumMap = new Dictionary<CardType, int>()
                {
                    {CardType.Creature, 0},
                    {CardType.Others, 0}
                };
                rangeToCardNumMap.Add(i, cardTypeToCardNumMap);
            }

            foreach (uint cardId in this._cardIdList)
            {
                CardInfo cardInfo = CardInfo.Create(cardId);
                // A card goes into the first bucket at or above its cost; a cost below the minimum
                // lands in the minimum bucket, and a cost above the maximum is clamped to it.
                for (int i = Config.MIN_MANA_CURVE_RANGE; i <= Config.MAX_MANA_CURVE_RANGE; i++)
                {
                    // For example, with a range of 1 to 7, a card of cost 9 becomes 7 and counts
                    // in bucket 7, while a cost-0 card counts in bucket 1.
                    int cost = Math.Min((int)cardInfo.Cost, Config.MAX_MANA_CURVE_RANGE);
                    if (i >= cost)
                    {
                        Dictionary<CardType, int> cardTypeToCardNumMap = rangeToCardNumMap[i];
                        if (cardTypeToCardNumMap.ContainsKey(cardInfo.CardTypeForDeckSummary))
                        {
                            cardTypeToCardNumMap[cardInfo.CardTypeForDeckSummary]++;
                        }
                        // Stops after the first matching bucket so each card is counted once, even
                        // when its type has no key.
                        break;
                    }
                }
            }
            return rangeToCardNumMap;
        }

        /// <summary>
        /// Drops every derived card cache so the next read rebuilds it; the alliance and guardian
        /// caches are not touched.
        /// </summary>
        private void _ClearCache()
        {
            _cardIdToCardNumMapCache = null;
            _cardStatusIdToCardNumMapCache = null;
            _cardTypeToNumMapCache = null;
            _costRangeToCardNumMapCache = null;
            _banCardInfoListCache = null;
        }

    #endregion

        /// <summary>
        /// These wrappers exist before any constructor body runs, which the AllianceId, GuardianId
        /// and LastBattleDateTime setters depend on.
        /// </summary>
        private GuardUint _AllianceId = new GuardUint();
        private GuardUint _GuardianId = new GuardUint();
        private GuardString _LastBattleDateTime = new GuardString();
        /// <summary>
        /// The only card storage; every count and card list in the class is derived from it.
        /// </summary>
        private List<GuardUint> _cardIdList;

    }
}
