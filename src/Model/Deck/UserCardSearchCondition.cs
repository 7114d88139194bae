/*
 * Holds a card search condition and applies it to a card list. The constructor and Clone build a
 * list of filter delegates bound to the instance, and ApplyFilter runs them in that order over a
 * lazy sequence. The Add, Remove, Clear and Initialize methods change the rarity, cost, alliance
 * and card type lists that the filters read when ApplyFilter runs. ApplyFilter then sorts the
 * result and applies a last rule on golden cards that depends on the possession and golden flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Deck
{
	public class UserCardSearchCondition
	{
		public bool IsIncludedUncraftable { get; private set; }

		public bool IsPossessionOnly { get; private set; }

		public bool IsGoldenOnly { get; private set; }

		public bool IsDisplayDustNum { get; private set; }

		public bool WithGoldenPossession { get; private set; }
		/// <summary>
		/// Possession counts are read from this in the possession filter and in the golden rule of
		/// ApplyFilter; Clone shares this object with the copy.
		/// </summary>
		public UserCardPossession UserCardPossession { get; set; }

		bool _isAllRaritySelected = true;
		public bool IsAllRaritySelected { get { return _isAllRaritySelected; } set { _isAllRaritySelected = value; } }
		/// <summary>
		/// Enumerable.Range takes a start and a count, so the count LEGENDARY + 1 gives BASIC
		/// through BASIC + LEGENDARY; with BASIC 0 and LEGENDARY 4 that is 0..4.
		/// </summary>
		List<int> _rarityFilterList = Enumerable.Range((int)Config.Card.Rarity.BASIC, (int)Config.Card.Rarity.LEGENDARY + 1).ToList();
		/// <summary>
		/// The read-only view wraps the current list, so a view taken before InitializeRarityFilter
		/// still shows the replaced list.
		/// </summary>
		public ReadOnlyCollection<int> RarityFilterList { get { return _rarityFilterList.AsReadOnly(); } }

		bool _isAllManaCostSelected = true;
		public bool IsAllManaCostSelected { get { return _isAllManaCostSelected; } set { _isAllManaCostSelected = value; } }
		/// <summary>
		/// The count is MAX + 1, so with MIN 0 and MAX 7 this holds 0..7.
		/// </summary>
		List<int> _costFilterList = Enumerable.Range(Config.MIN_MANA_CURVE_RANGE, Config.MAX_MANA_CURVE_RANGE + 1).ToList();
		public ReadOnlyCollection<int> CostFilterList { get { return _costFilterList.AsReadOnly(); } }

		bool _isAllAllianceSelected = true;
		public bool IsAllAllianceSelected { get { return _isAllAllianceSelected; } set { _isAllAllianceSelected = value; } }
		List<uint> _allianceFilterList = new List<uint>();
		public ReadOnlyCollection<uint> AllianceFilterList { get { return _allianceFilterList.AsReadOnly(); } }

		bool _isAllCardTypeSelected = true;
		public bool IsAllCardTypeSelected { get { return _isAllCardTypeSelected; } set { _isAllCardTypeSelected = value; } }
		List<CardType> _cardTypeFilterList = Enum.GetValues(typeof(CardType)).Cast<CardType>().ToList();
		/// <summary>
		/// When the field is null, the getter falls back to every CardType value.
		/// </summary>
		public ReadOnlyCollection<CardType> CardTypeFilterList { get { return (this._cardTypeFilterList ?? Enum.GetValues(typeof(CardType)).Cast<CardType>().ToList()).AsReadOnly(); } }

		uint _expansionId = Config.ALL_EXPANSION_ID;
		public uint ExpansionId { get { return _expansionId; } set { if (_expansionId != value) { _expansionId = value; } } }

		string _cardTextFilterQuery = string.Empty;
		public string CardTextFilterQuery { get { return _cardTextFilterQuery; } set { if (_cardTextFilterQuery != value) { _cardTextFilterQuery = value; } } }

		string _originalQuery = string.Empty;
		public string OriginalQuery { get { return _originalQuery; } set { if (_originalQuery != value) { _originalQuery = value; } } }

		public UserCardSearchCondition(List<uint> allianceIdList, UserCardPossession userCardPossession)
		{
			// This must come before SetAllianceFilter, which keeps only IDs found in this list; in
			// the other order the list would still be the empty initializer and no alliance would
			// pass. The caller's list is stored by reference, not copied.
			this._originalAllianceIdList = allianceIdList;
			SetAllianceFilter(allianceIdList);
			// This virtual call runs before any derived constructor body, so an override sees
			// derived fields only at their initializer values.
			this._InitializeFilteringMethodList();
			UserCardPossession = userCardPossession;
			SetIsIncludedUncraftable(true);
			SetIsPossessionOnly(true);
			this.SetIsGoldenOnly(false);
			this.SetIsDisplayDustNum(true);
		}

		public UserCardSearchCondition Clone()
		{
			// MemberwiseClone copies fields shallowly; the lists are copied next so that changing
			// the clone's filters leaves this instance alone.
			var clone = (UserCardSearchCondition)this.MemberwiseClone();
			clone._rarityFilterList = this._rarityFilterList.ToList();
			clone._costFilterList = this._costFilterList.ToList();
			clone._cardTypeFilterList = this._cardTypeFilterList.ToList();
			clone._allianceFilterList = this._allianceFilterList.ToList();
			clone._originalAllianceIdList = this._originalAllianceIdList.ToList();
			// The delegates copied by MemberwiseClone are bound to the source instance, so without
			// this rebuild the clone would filter by the source's settings.
			clone._InitializeFilteringMethodList();
			return clone;
		}

		public void SetIsIncludedUncraftable(bool isIncludedUncraftable)
		{
			IsIncludedUncraftable = isIncludedUncraftable;
		}

		public void SetWithGoldenPossession(bool withGoldenPossession)
		{
			this.WithGoldenPossession = withGoldenPossession;
		}

		public void SetIsPossessionOnly(bool isPossessionOnly)
		{
			IsPossessionOnly = isPossessionOnly;
		}

		public void SetIsGoldenOnly(bool isGoldenOnly)
		{
			IsGoldenOnly = isGoldenOnly;
		}

		public void SetIsDisplayDustNum(bool isDisplayDustNum)
		{
			IsDisplayDustNum = isDisplayDustNum;
		}

		/// <summary>
		/// レアリティフィルタをクリアする
		/// </summary>
		public void ClearRarityFilter()
		{
			_rarityFilterList.Clear();
		}

		/// <summary>
		/// レアリティ検索条件が0件か
		/// </summary>
		public bool IsEmptyRarityFilter()
		{
			return _rarityFilterList.Count == 0;
		}

		/// <summary>
		/// レアリティフィルタにレアリティを追加する
		/// </summary>
		/// <param name="rarity">追加するフィルタ</param>
		public void AddRarityFilter(int rarity)
		{
			// Duplicates are not checked, and Remove drops only the first match; adding 3 twice
			// and removing it once leaves 3 selected.
			_rarityFilterList.Add(rarity);
		}

		/// <summary>
		/// レアリティフィルタからレアリティを削除する
		/// </summary>
		/// <param name="rarity">削除するフィルタ</param>
		public void RemoveRarityFilter(int rarity)
		{
			// When the value is not present, List.Remove just returns false.
			_rarityFilterList.Remove(rarity);
		}

		/// <summary>
		/// レアリティフィルタを初期化する。
		/// 初期化後は、全レアリティリストが検索リストに入っている状態。
		/// </summary>
		public void InitializeRarityFilter()
		{
			// This makes a new list instead of refilling the old one, so read-only views taken
			// earlier keep the old contents.
			_rarityFilterList = Enumerable.Range((int)Config.Card.Rarity.BASIC, (int)Config.Card.Rarity.LEGENDARY + 1).ToList();
		}

		/// <summary>
		/// コストフィルタをクリアする
		/// </summary>
		public void ClearCostFilter()
		{
			// With an empty list, _CostFilter lets no card through, not every card.
			_costFilterList.Clear();
		}

		/// <summary>
		/// マナコスト検索条件が0件か
		/// </summary>
		public bool IsEmptyCostFilter()
		{
			return _costFilterList.Count == 0;
		}

		/// <summary>
		/// コストフィルタにコストを追加する
		/// </summary>
		public void AddCostFilter(int manaCost)
		{
			_costFilterList.Add(manaCost);
		}

		/// <summary>
		/// コストフィルタからコストを削除する
		/// </summary>
		public void RemoveCostFilter(int manaCost)
		{
			_costFilterList.Remove(manaCost);
		}

		/// <summary>
		/// コストフィルタを初期化する。
		/// 初期化後は、全コストリストが検索リストに入っている状態。
		/// </summary>
		public void InitializeCostFilter()
		{
			_costFilterList = Enumerable.Range(Config.MIN_MANA_CURVE_RANGE, Config.MAX_MANA_CURVE_RANGE + 1).ToList();
		}

		/// <summary>
		/// アライアンスフィルタを追加する
		/// </summary>
		public void AddAllianceFilter(uint allianceId)
		{
			_allianceFilterList.Add(allianceId);
		}

		/// <summary>
		/// アライアンスフィルタを削除する
		/// </summary>
		/// <param name="allianceId"></param>
		public void RemoveAllianceFilter(uint allianceId)
		{
			_allianceFilterList.Remove(allianceId);
		}

		/// <summary>
		/// アライアンスフィルタの初期値をセットする。
		/// </summary>
		/// <param name="allianceIdList"></param>
		public void SetAllianceFilter(List<uint> allianceIdList)
		{
			// Only IDs that are also in the original list are kept, in the given order; unknown
			// IDs are dropped and duplicates are kept.
			_allianceFilterList = allianceIdList
				.Where(allianceId => this._originalAllianceIdList.Contains(allianceId))
				.ToList();
		}

		/// <summary>
		/// アライアンスフィルタを初期化する。
		/// 初期化後は、アライアンスリストが検索リストに入っている状態。
		/// </summary>
		public void InitializeAllianceFilter()
		{
			// ToList makes a copy, so later Add or Remove calls leave the original list unchanged.
			_allianceFilterList = _originalAllianceIdList.ToList();
		}

		/// <summary>
		/// カードタイプフィルタをクリアする
		/// </summary>
		public void ClearCardTypeFilter()
		{
			_cardTypeFilterList.Clear();
		}

		/// <summary>
		/// カードタイプ検索条件が0件か
		/// </summary>
		public bool IsEmptyCardTypeFilter()
		{
			return _cardTypeFilterList.Count == 0;
		}

		/// <summary>
		/// カードタイプフィルタを追加する
		/// </summary>
		public void AddCardTypeFilter(CardType cardType)
		{
			_cardTypeFilterList.Add(cardType);
		}

		/// <summary>
		/// カードタイプフィルタを削除する
		/// </summary>
		public void RemoveCardTypeFilter(CardType cardType)
		{
			_cardTypeFilterList.Remove(cardType);
		}

		/// <summary>
		/// カードタイプフィルタを初期化する
		/// 初期化後は、全カードタイプが検索リストに入っている状態。
		/// </summary>
		public void InitializeCardTypeFilter()
		{
			_cardTypeFilterList = Enum.GetValues(typeof(CardType)).Cast<CardType>().ToList();
		}

		/// <summary>
		/// エキスパンションフィルタを初期化する。
		/// </summary>
		public void InitializeExpansionFilter()
		{
			ExpansionId = Config.ALL_EXPANSION_ID;
		}

		/// <summary>
		/// 検索条件をカードにかける
		/// </summary>
		/// <param name="cardInfoList">フィルタをかける対象</param>
		/// <returns>フィルタをかけた結果リストを返す</returns>
		public virtual List<CardInfo> ApplyFilter(List<CardInfo> cardInfoList)
		{
			// Each filter wraps the sequence in another lazy Where, and nothing runs until ToList
			// at the end; each filter builds its lookup map when it is called.
			var filteredCardInfoList = cardInfoList.AsEnumerable();

			_filteringMethodList.ForEach(method => filteredCardInfoList = method(filteredCardInfoList));

			var result = filteredCardInfoList
				.OrderBy(cardInfo => cardInfo.Cost)
				.ThenBy(cardInfo => cardInfo.AllianceId)
				.ThenBy(cardInfo => cardInfo.CardType)
				.ThenByDescending(cardInfo => cardInfo.Rarity)
				.ThenBy(cardInfo => cardInfo.ID);

			// In these modes the possession or golden filter has already narrowed the cards, so
			// golden cards stay as they are.
			if (this.IsPossessionOnly || this.IsGoldenOnly)
			{
				return result.ToList();
			}
			else if (this.WithGoldenPossession)
			{
				return result.Where(cardInfo =>
				{
					// With WithGoldenPossession set, a golden card stays only if the user owns at
					// least one, and a normal card always stays.
					if (this.UserCardPossession.GetCardNumByCardId(cardInfo.ID) > 0)
					{
						return true;
					}
					return !cardInfo.IsGolden;
				}).ToList();
			}
			else
			{
				return result.Where(cardInfo => !cardInfo.IsGolden).ToList();
			}
		}

		protected virtual void _InitializeFilteringMethodList()
		{
			// The order sets which cheap checks run first; subclasses can override this to add or
			// replace filters.
			_filteringMethodList = new List<Func<IEnumerable<CardInfo>, IEnumerable<CardInfo>>>();
			_filteringMethodList.Add(_ExpansionFilter);
			_filteringMethodList.Add(_RarityFilter);
			_filteringMethodList.Add(_CostFilter);
			_filteringMethodList.Add(_AllianceFilter);
			_filteringMethodList.Add(_CardTypeFilter);
			_filteringMethodList.Add(_CardTextFilter);
			_filteringMethodList.Add(_CraftableFilter);
			_filteringMethodList.Add(_PossessionFilter);
			_filteringMethodList.Add(_GoldenFilter);
		}

		private IEnumerable<CardInfo> _RarityFilter(IEnumerable<CardInfo> cardInfoList)
		{
			var rarityFilterMap = new Dictionary<int, bool>();
			// Setting through the indexer merges duplicate rarities into one key.
			RarityFilterList.ToList().ForEach(rarity => { rarityFilterMap[rarity] = true; });

			var maxFilterRarity = (int)Config.Card.Rarity.LEGENDARY;

			return cardInfoList.Where(cardInfo =>
			{
				var rarity = (int)cardInfo.Rarity;
				if (rarityFilterMap.ContainsKey(rarity)) return true;
				// Selecting the top rarity also admits any higher value; with LEGENDARY 4
				// selected, a card of rarity 5 passes.
				if (rarityFilterMap.ContainsKey(maxFilterRarity) && rarity >= maxFilterRarity) return true;
				return false;
			});
		}

		private IEnumerable<CardInfo> _CostFilter(IEnumerable<CardInfo> cardInfoList)
		{
			var costFilterMap = new Dictionary<int, bool>();
			CostFilterList.ToList().ForEach(cost => { costFilterMap[cost] = true; });

			var maxFilterCost = Config.MAX_MANA_CURVE_RANGE;

			return cardInfoList.Where(cardInfo =>
			{
				var cost = (int)cardInfo.Cost;
				if (costFilterMap.ContainsKey(cost)) return true;
				// The top cost bucket works as "MAX or more"; with MAX 7 selected, a card costing
				// 9 passes even though 9 is not in the list.
				if (costFilterMap.ContainsKey(maxFilterCost) && cost >= maxFilterCost) return true;
				return false;
			});
		}

		private IEnumerable<CardInfo> _AllianceFilter(IEnumerable<CardInfo> cardInfoList)
		{
			var allianceFilterMap = new Dictionary<uint, bool>();
			AllianceFilterList.ToList().ForEach(allianceId => { allianceFilterMap[allianceId] = true; });

			return cardInfoList.Where(cardInfo =>
			{
				var allianceId = cardInfo.AllianceId;
				// An empty alliance list lets no card through.
				return allianceFilterMap.ContainsKey(allianceId);
			});
		}

		private IEnumerable<CardInfo> _CardTypeFilter(IEnumerable<CardInfo> cardInfoList)
		{
			var cardTypeFilterMap = new Dictionary<CardType, bool>();
			CardTypeFilterList.ToList().ForEach(cardType => { cardTypeFilterMap[cardType] = true; });

			return cardInfoList.Where(cardInfo =>
			{
				var cardType = cardInfo.CardType;
				return cardTypeFilterMap.ContainsKey(cardType);
			});
		}

		private IEnumerable<CardInfo> _ExpansionFilter(IEnumerable<CardInfo> cardInfoList)
		{
			// The ALL_EXPANSION_ID value skips this filter, so every expansion passes.
			if (ExpansionId == Config.ALL_EXPANSION_ID) return cardInfoList;

			return cardInfoList.Where(cardInfo => cardInfo.ExpansionId == ExpansionId);
		}

		private IEnumerable<CardInfo> _CardTextFilter(IEnumerable<CardInfo> applyTargetList)
		{
			// With a null or empty query every card passes; otherwise the match is a
			// case-sensitive substring test.
			if (string.IsNullOrEmpty(CardTextFilterQuery)) return applyTargetList;

			return applyTargetList.Where(cardInfo =>
			{
				// A card passes if the query appears in its description, its name or its tribe
				// name.
				if (cardInfo.Description.Contains(CardTextFilterQuery)) return true;
				if (cardInfo.Name.Contains(CardTextFilterQuery)) return true;
				if (cardInfo.TribeName.Contains(CardTextFilterQuery)) return true;
				return false;
			});
		}

		private IEnumerable<CardInfo> _CraftableFilter(IEnumerable<CardInfo> cardInfoList)
		{
			// When uncraftable cards are included, the list passes unchanged.
			return this.IsIncludedUncraftable ? cardInfoList : cardInfoList.Where(cardInfo => cardInfo.IsCraftable);
		}

		private IEnumerable<CardInfo> _PossessionFilter(IEnumerable<CardInfo> cardInfoList)
		{
			if (!this.IsPossessionOnly)
			{
				return cardInfoList;
			}
			else
			{
				// A card passes only if the user owns at least one copy, as counted by
				// UserCardPossession.
				return cardInfoList.Where(cardInfo => this.UserCardPossession.GetCardNumByCardId(cardInfo.ID) > 0);
			}
		}

		private IEnumerable<CardInfo> _GoldenFilter(IEnumerable<CardInfo> cardInfoList)
		{
			if (!this.IsGoldenOnly)
			{
				return cardInfoList;
			}
			else
			{
				// Only golden cards pass when IsGoldenOnly is set.
				return cardInfoList.Where(cardInfo => cardInfo.IsGolden);
			}
		}

		/// <summary>
		/// Filled by _InitializeFilteringMethodList, which runs in the constructor and in Clone; it
		/// is protected so subclasses can change it.
		/// </summary>
		protected List<Func<IEnumerable<CardInfo>, IEnumerable<CardInfo>>> _filteringMethodList = new List<Func<IEnumerable<CardInfo>, IEnumerable<CardInfo>>>();

		/// <summary>
		/// This is the full set of allowed alliances, used by SetAllianceFilter to limit IDs and by
		/// InitializeAllianceFilter to reset the alliance list.
		/// </summary>
		private List<uint> _originalAllianceIdList = new List<uint>();
	}
}
