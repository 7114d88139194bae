/*
 * Filter settings for the card list screen, built on the base search condition. Three extra
 * filters are added to the base list after its own: craftable, possessed only, and golden only.
 * Each reads its flag when it runs, so the setters affect later filtering. The defaults include
 * uncraftable cards, show possessed cards only, don't restrict to golden cards and turn the dust
 * count on. ApplyFilter adds one more rule: when neither possessed-only nor golden-only is set,
 * golden cards are removed from the base result. IsDisplayDustNum is stored here but plays no part
 * in filtering.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Library;
using Mana.Model.Card;
using Mana.Model.Tutorial;
using Mana.Repository.MasterData;

namespace Mana.Model.Deck
{
    // Usecase: カードリスト画面の絞り込み条件
    public class UserCardSearchConditionForCardList : UserCardSearchCondition
    {
        public bool IsIncludedUncraftable { get; private set; } // クラフト不可カードを含めるか
        public bool IsPossessionOnly { get; private set; }  // 未所持カードを非表示にするか  
        public bool IsGoldenOnly { get; private set; } // ゴールデンカードのみ表示するか
        public bool IsDisplayDustNum { get; private set; } // カードに対して分解可能キューブの個数を表示するか
        /// <summary>
        /// This has a public setter and is read by _PossessionFilter when the filter runs, so
        /// replacing it changes later results.
        /// </summary>
        public UserCardPossession UserCardPossession { get; set; } // ユーザーの所持カード

        /// <summary>
        /// The flags are set after the base constructor, which works because the filters read them
        /// at run time, not when they are registered.
        /// </summary>
        public UserCardSearchConditionForCardList(List<uint> allianceIdList, UserCardPossession userCardPossession)
            : base(allianceIdList, userCardPossession)
        {
            UserCardPossession = userCardPossession;

            // 初期化
            SetIsIncludedUncraftable(true);
            SetIsPossessionOnly(true);
            SetIsGoldenOnly(false);
            SetIsDisplayDustNum(true);
        }
        
        /// <summary>
        /// With possessed-only on, owned golden cards stay in the result. With possessed-only and
        /// golden-only both off, every golden card is dropped from what the base returns.
        /// </summary>
        public override List<CardInfo> ApplyFilter(List<CardInfo> cardInfoList)
        {
            if (IsPossessionOnly || IsGoldenOnly)
            {
                return base.ApplyFilter(cardInfoList);
            }

            return base.ApplyFilter(cardInfoList).FindAll(
                (CardInfo cardInfo) =>
                {
                    return cardInfo.IsGolden == false;
                });
        }

        // setter
        public void SetIsIncludedUncraftable(bool isIncludedUncraftable)
        {
            IsIncludedUncraftable = isIncludedUncraftable;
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

        // インスタンスのコピー
        public new UserCardSearchConditionForCardList Clone()
        {
            return (UserCardSearchConditionForCardList)base.Clone();
        }

        /// <summary>
        /// The base filters run first, then craftable, possession and golden, in that order.
        /// </summary>
        protected override void _InitializeFilteringMethodList()
        {
            base._InitializeFilteringMethodList();

            _filteringMethodList.Add(_CraftableFilter);
            _filteringMethodList.Add(_PossessionFilter);
            _filteringMethodList.Add(_GoldenFilter);
        }

        private IEnumerable<CardInfo> _CraftableFilter(IEnumerable<CardInfo> cardInfoList)
        {
            if (IsIncludedUncraftable)
            {
                return cardInfoList;
            }

            return cardInfoList.Where((CardInfo cardInfo) => cardInfo.IsCraftable);
        }

        private IEnumerable<CardInfo> _PossessionFilter(IEnumerable<CardInfo> cardInfoList)
        {
            if (IsPossessionOnly == false)
            {
                return cardInfoList;
            }
            
            // A card counts as possessed when the count for its ID is above zero; the count is
            // read lazily, when the result is enumerated.
            IEnumerable<CardInfo> filteredCardInfoList = cardInfoList.Where((CardInfo cardInfo) => UserCardPossession.GetCardNumByCardId(cardInfo.ID) > 0);
            return filteredCardInfoList;
        }

        private IEnumerable<CardInfo> _GoldenFilter(IEnumerable<CardInfo> cardInfoList)
        {
            if (IsGoldenOnly == false)
            {
                return cardInfoList;
            }

            // Golden-only keeps only golden cards; the golden exclusion in ApplyFilter is skipped
            // in this mode.
            IEnumerable<CardInfo> filteredCardInfoList =  cardInfoList.Where((CardInfo cardInfo) => cardInfo.IsGolden);
            return filteredCardInfoList;
        }
    }
}
