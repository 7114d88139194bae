/*
 * Holds the user's current deck-recipe search settings (user type, sort key and direction,
 * alliance and label filters) and applies them to a list of recipes. Each filter list starts out
 * holding every ID from the model lists passed to the constructor. Property setters and filter
 * edits raise OnChanged so listeners can refresh. SortAndFilter narrows a copy of the input by
 * user type, then alliance, then label, and sorts what remains with fixed tie-breakers.
 */
using Mana.Model.Deck.Recipe;
using Mana.Model.MasterData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Mana.Model.Deck
{
    public class UserRecipeSearchCondition
    {
        public enum SortOrderType : byte
        {
            Asc, 
            Desc,
        }

        public enum SortTargetType : byte
        {
            /// <summary>
            /// アライアンス
            /// </summary>
            Alliance, 
            
            /// <summary>
            /// Completed
            /// </summary>
            Completed,
            
            /// <summary>
            /// レシピ生成に必要な交魂の数
            /// </summary>
            TotalDustNum
        }
        
        private SortOrderType _sortOrder;
        private SortTargetType _sortTarget;
        private UserType _userType = UserType.Light;
        private List<uint> _allianceFilterList;
        private List<uint> _recipeLabelFilterList;
        private bool _isAllAllianceSelected = true;
        private UserCardPossession _userCardPossession;
        private List<AllianceModel> _allianceModelList;
        private List<DeckRecipeLabelModel> _deckRecipeLabelModelList;
        
        /// <summary>
        /// Starts with an empty handler, so the calls below never hit a null delegate, since
        /// outside code can only add or remove its own handlers.
        /// </summary>
        public event Action OnChanged = () => { };
        public UserRecipeSearchCondition(UserCardPossession userCardPossession, List<AllianceModel> allianceModelList, List<DeckRecipeLabelModel> deckRecipeLabelModelList)
        {
            _userCardPossession = userCardPossession;
            _allianceModelList = allianceModelList;
            _deckRecipeLabelModelList = deckRecipeLabelModelList;
            // Every alliance and label starts selected, so all recipes pass these filters at
            // first; if a model list is empty, its filter is empty and SortAndFilter returns no
            // recipes.
            _allianceFilterList = allianceModelList.Select(allianceModel => allianceModel.ID).ToList();
            _recipeLabelFilterList = deckRecipeLabelModelList.Select(recipeLabel => recipeLabel.ID).ToList();
        }

        public SortOrderType SortOrder
        {
            get { return _sortOrder; }
            set
            {
                // Compared before assigning so that OnChanged fires only on a real change: setting
                // Asc twice notifies once.
                var dirty = _sortOrder != value;
                _sortOrder = value;
                if (dirty)
                {
                    OnChanged();
                }
            }
        }

        public SortTargetType SortTarget
        {
            get {  return _sortTarget;}
            set
            {
                var dirty = _sortTarget != value;
                _sortTarget = value;
                if (dirty)
                {
                    OnChanged();
                }
            }
        }

        public UserType UserType
        {
            get
            {
                return _userType;
            }
            set
            {
                var dirty = _userType != value;
                _userType = value;
                if (dirty)
                {
                    OnChanged.Invoke();
                }
            }
        }
        
        public bool IsAllAllianceSelected
        {
            get { return _isAllAllianceSelected; }
            // Unlike the other setters, this raises no OnChanged.
            set { _isAllAllianceSelected = value; }
        }

        public ReadOnlyCollection<uint> AllianceFilterList
        {
            get
            {
                // Read-only wrappers over the live lists, so later filter edits show through them,
                // but callers can't change the lists.
                return _allianceFilterList.AsReadOnly();
            }
        }
        
        public ReadOnlyCollection<uint> RecipeLabelFilterList
        {
            get
            {
                return _recipeLabelFilterList.AsReadOnly();
            }
        }

        public UserRecipeSearchCondition Clone()
        {
            // MemberwiseClone shares the card possession, the model lists and the OnChanged
            // handlers with the original, so the clone notifies the same listeners.
            var user = (UserRecipeSearchCondition) MemberwiseClone();
            // The filter lists are copied, so adding or removing IDs on the clone leaves the
            // original untouched.
            user._allianceFilterList = new List<uint>(user._allianceFilterList);
            user._recipeLabelFilterList = new List<uint>(user._recipeLabelFilterList);
            return user;
        }

        public void ClearAllianceFilter()
        {
            // With the list empty, _AllianceFilter matches nothing and SortAndFilter returns an
            // empty list until IDs are added back; IsEmptyAllianceFilter lets callers detect this
            // state.
            _allianceFilterList.Clear();
            OnChanged();
        }

        public bool IsEmptyAllianceFilter()
        {
            return _allianceFilterList.Count == 0;
        }

        public void AddAllianceFilter(uint allianceId)
        {
            // Duplicates are allowed and OnChanged fires even if the ID is already present;
            // filtering treats repeats as one entry.
            _allianceFilterList.Add(allianceId);
            OnChanged();
        }

        public void RemoveAllianceFilter(uint allianceId)
        {
            // List.Remove drops only the first match: after adding 7 twice and removing it once, 7
            // still passes the filter.
            _allianceFilterList.Remove(allianceId);
            OnChanged();
        }

        public void InitializeAllianceFilter()
        {
            // Rebuilds the list from the alliance models given at construction, selecting them all
            // again.
            _allianceFilterList = _allianceModelList.Select(allianceModel => allianceModel.ID).ToList();
            OnChanged();
        }
        
        public void AddRecipeLabelFilter(uint recipeLabelId)
        {
            _recipeLabelFilterList.Add(recipeLabelId);
            OnChanged();
        }

        public void RemoveRecipeLabelFilter(uint recipeLabelId)
        {
            _recipeLabelFilterList.Remove(recipeLabelId);
            OnChanged();
        }

        public void InitializeRecipeLabelFilter()
        {
            // Rebuilds the list from the label models given at construction, selecting them all
            // again.
            _recipeLabelFilterList = _deckRecipeLabelModelList.Select(recipeLabel => recipeLabel.ID).ToList();
            OnChanged();
        }

        public List<DeckRecipe> SortAndFilter(List<DeckRecipe> deckRecipeList)
        {
            // Works on a copy, so the caller's list is never reordered or shortened.
            var processedDeckRecipeList = new List<DeckRecipe>(deckRecipeList);
            processedDeckRecipeList = _UserTypeFilter(processedDeckRecipeList);
            processedDeckRecipeList = _AllianceFilter(processedDeckRecipeList);
            processedDeckRecipeList = _RecipeLabelFilter(processedDeckRecipeList);
            var isAsc = _sortOrder == SortOrderType.Asc;
            // The result is a new List; the sort keys, including GetSufficientCardNumInRecipe, are
            // computed here when ToList runs.
            return _OrderBy(processedDeckRecipeList, isAsc).ToList();
        }

        private IOrderedEnumerable<DeckRecipe> _OrderBy( List<DeckRecipe> deckRecipeList, bool isAsc)
        {
            // Only the primary key follows isAsc; the tie-breakers keep a fixed direction, and the
            // recipe ID comes last so that tied recipes still get a stable order.
            switch (_sortTarget)
            {
                case SortTargetType.Alliance:
                    if (isAsc)
                    {
                        // Ties on alliance go to the recipe with the higher sufficient-card count,
                        // then more dust, then higher ID.
                        return deckRecipeList.OrderBy(deckRecipe => deckRecipe.DeckRecipeModel.AllianceId)
                            .ThenByDescending(deckRecipe => deckRecipe.GetSufficientCardNumInRecipe(_userCardPossession))
                            .ThenByDescending(deckRecipe => deckRecipe.TotalDustNum)
                            .ThenByDescending(deckRecipe => deckRecipe.DeckRecipeModel.ID);
                    }
                    return deckRecipeList.OrderByDescending(deckRecipe => deckRecipe.DeckRecipeModel.AllianceId)
                        .ThenByDescending(deckRecipe => deckRecipe.GetSufficientCardNumInRecipe(_userCardPossession))
                        .ThenByDescending(deckRecipe => deckRecipe.TotalDustNum)
                        .ThenByDescending(deckRecipe => deckRecipe.DeckRecipeModel.ID);
                    
                case SortTargetType.Completed:
                    if (isAsc)
                    {
                        // Example: counts 3 and 5 give 3 first when ascending, 5 first when
                        // descending; equal counts fall back to the lower AllianceId.
                        return deckRecipeList.OrderBy(deckRecipe => deckRecipe.GetSufficientCardNumInRecipe(_userCardPossession))
                            .ThenBy(deckRecipe => deckRecipe.DeckRecipeModel.AllianceId)
                            .ThenByDescending(deckRecipe => deckRecipe.TotalDustNum)
                            .ThenByDescending(deckRecipe => deckRecipe.DeckRecipeModel.ID);
                    }
                    return deckRecipeList.OrderByDescending(deckRecipe => deckRecipe.GetSufficientCardNumInRecipe(_userCardPossession))
                        .ThenBy(deckRecipe => deckRecipe.DeckRecipeModel.AllianceId)
                        .ThenByDescending(deckRecipe => deckRecipe.TotalDustNum)
                        .ThenByDescending(deckRecipe => deckRecipe.DeckRecipeModel.ID);
                    
                case SortTargetType.TotalDustNum:
                    if (isAsc)
                    {
                        // Equal dust totals fall back to the lower AllianceId, then the higher
                        // sufficient-card count.
                        return deckRecipeList.OrderBy(deckRecipe => deckRecipe.TotalDustNum)
                            .ThenBy(deckRecipe => deckRecipe.DeckRecipeModel.AllianceId)
                            .ThenByDescending(deckRecipe => deckRecipe.GetSufficientCardNumInRecipe(_userCardPossession))
                            .ThenByDescending(deckRecipe => deckRecipe.DeckRecipeModel.ID);
                    }
                    return deckRecipeList.OrderByDescending(deckRecipe => deckRecipe.TotalDustNum)
                        .ThenBy(deckRecipe => deckRecipe.DeckRecipeModel.AllianceId)
                        .ThenByDescending(deckRecipe => deckRecipe.GetSufficientCardNumInRecipe(_userCardPossession))
                        .ThenByDescending(deckRecipe => deckRecipe.DeckRecipeModel.ID);
                    
                default:
                    // Reached only by a SortTargetType value outside the three named members, such
                    // as one cast from a byte.
                    throw new NotImplementedException("Undefind _sortTarget: " + _sortTarget.ToString());
            }
        }

        private List<DeckRecipe> _UserTypeFilter(List<DeckRecipe> deckRecipeList)
        {
            // Exact match on the selected user type; recipes of any other type are dropped before
            // the other filters run.
            var _deckRecipeList = deckRecipeList.Where(deckRecipe => deckRecipe.DeckRecipeModel.UserType == _userType);
            return _deckRecipeList.ToList();
        }

        private List<DeckRecipe> _AllianceFilter(List<DeckRecipe> deckRecipeList)
        {
            // The dictionary works as a set: only key presence is checked, so repeated IDs in the
            // filter list collapse into one entry.
            var allianceFilterMap = new Dictionary<uint, bool>();
            _allianceFilterList.ToList().ForEach(allianceId =>
            {
                allianceFilterMap[allianceId] = true;
            });
            var _deckRecipeList = deckRecipeList.Where(deckRecipe =>
            {
                var allianceId = deckRecipe.DeckRecipeModel.AllianceId;
                // A recipe stays only if its single alliance is selected.
                return allianceFilterMap.ContainsKey(allianceId);
            });
            return _deckRecipeList.ToList();
        }
        
        private List<DeckRecipe> _RecipeLabelFilter(List<DeckRecipe> deckRecipeList)
        {
            var recipeLabelFilterMap = new Dictionary<uint, bool>();
            _recipeLabelFilterList.ToList().ForEach(recipeLabelId =>
            {
                recipeLabelFilterMap[recipeLabelId] = true;
            });
            var _deckRecipeList = deckRecipeList.Where(deckRecipe =>
            {
                var recipeLabelIdList = deckRecipe.DeckRecipeModel.LabelIdList;
                // A recipe stays if any of its labels is selected; a recipe with no labels never
                // passes.
                return recipeLabelIdList.Any(labelId => recipeLabelFilterMap.ContainsKey(labelId));
            });
            return _deckRecipeList.ToList();
        }
    }
}
