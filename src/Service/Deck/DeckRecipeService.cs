/*
 * Builds DeckRecipe objects by joining master recipe, alliance, guardian and label data, and
 * records which recipes the player has checked. CreateAllDeckRecipe marks a recipe as checked when
 * any user record carries its id.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.MasterContext;
using Mana.Model.Card;
using Mana.Model.Deck.Recipe;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;

namespace Mana.Service.Deck
{
    public class DeckRecipeService
    {
        private DeckRecipeRepository _deckRecipeRepository;
        private DeckRecipeLabelRepository _deckRecipeLabelRepository;
        private GuardianRepository _guardianRepository;
        private AllianceRepository _allianceRepository;
        private UserCheckedRecipeRepository _userCheckedRecipeRepository;

        public DeckRecipeService()
        {
            _deckRecipeRepository = new DeckRecipeRepository (MasterContextMap.Default);
            _deckRecipeLabelRepository = new DeckRecipeLabelRepository (MasterContextMap.Default);
            _allianceRepository = new AllianceRepository (MasterContextMap.Default);
            _guardianRepository = new GuardianRepository (MasterContextMap.Default);

            _userCheckedRecipeRepository = new UserCheckedRecipeRepository ();
        }

        public DeckRecipe CreateDeckRecipe(uint recipeId, bool hasChecked)
        {
            DeckRecipeModel deckRecipeModel = _deckRecipeRepository.CreateById(recipeId);
            AllianceModel allianceModel = _allianceRepository.CreateById(deckRecipeModel.AllianceId);
            GuardianModel guardianModel = _guardianRepository.CreateById(deckRecipeModel.GuardianId);
            // Keeps labels whose ID appears in the recipe's LabelIdList, in the label repository's
            // order rather than the list's order.
            List<DeckRecipeLabelModel> deckRecipeLabelModelList =
                _deckRecipeLabelRepository.CreateAll ()
                .Where (label => deckRecipeModel.LabelIdList.Contains (label.ID))
                    .ToList ();

            return new DeckRecipe (deckRecipeModel, allianceModel, guardianModel, deckRecipeLabelModelList, hasChecked);
        }

        public List<DeckRecipe> CreateAllDeckRecipe()
        {
            // Each stored record marks its recipe as checked. ToDictionary throws if two records
            // share a RecipeId.
            Dictionary<uint, bool> recipeIdToHasCheckedMap =
                _userCheckedRecipeRepository.CreateAll()
                .ToDictionary(model => model.RecipeId, model => true);

            //有効期間外のデッキレシピを除外し、有効期間内のデッキレシピをDeckRecipe型に変換する
            return _deckRecipeRepository.CreateUsableAll()
                .Select(deckRecipeModel =>
                {
                    bool hasChecked = recipeIdToHasCheckedMap.ContainsKey(deckRecipeModel.ID);
                    // Each usable recipe is loaded again by ID, and the full label list is
                    // reloaded for every recipe.
                    return CreateDeckRecipe(deckRecipeModel.ID, hasChecked);
                })
                    .ToList();
        }

        public List<DeckRecipeLabelModel> CreateAllDeckRecipeLabelModel()
        {
            return _deckRecipeLabelRepository.CreateAll();
        }

        public List<UserCheckedRecipeModel> CreateAllUserCheckedRecipeModel()
        {
            return _userCheckedRecipeRepository.CreateAll();
        }

        public void ToBeChecked(uint recipeId, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            // Storing this record is what makes a recipe count as checked in CreateAllDeckRecipe.
            _userCheckedRecipeRepository.Store(new UserCheckedRecipeModel(0, recipeId), tx);
        }
    }
}
