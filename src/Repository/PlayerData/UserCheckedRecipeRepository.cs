/*
 * Maps stored checked-recipe entries, each holding only an ID and a recipe ID, to
 * UserCheckedRecipeModel objects and writes models back. CreateById and CreateAll both build their
 * models through _CreateByEntry. Store copies the model onto the entry for its ID and hands that
 * entry to the caller's transaction.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;
using Mana.Library;

namespace Mana.Repository.PlayerData
{
    // レシピー所持
    public class UserCheckedRecipeRepository : PlayerDaoRepositoryBase<UserCheckedRecipeData, UserCheckedRecipeDataEntry, UserCheckedRecipeModel>
    {
        #region コンストラクタ

        public UserCheckedRecipeRepository()
        {
        }

        #endregion

        #region Repository

        public override UserCheckedRecipeModel CreateById(uint id)
        {
            // ID 0 counts as no record and returns null without a lookup; an unknown ID also gives
            // null.
            if (id == 0)
            {
                return null;
            }

            var userCheckedRecipeEntry = GetEntry(id);
            if (userCheckedRecipeEntry == null)
            {
                return null;
            }

            return _CreateByEntry(userCheckedRecipeEntry);
        }

        public override List<UserCheckedRecipeModel> CreateAll()
        {
            // ToList builds the list once, so the caller does not get a query that runs again each
            // time it is enumerated.
            var userCheckedRecipeModels = GetAllEntries().Select(entry => _CreateByEntry(entry));
            return userCheckedRecipeModels.ToList();
        }

        private UserCheckedRecipeModel _CreateByEntry(UserCheckedRecipeDataEntry daoEntry)
        {
            var model = new UserCheckedRecipeModel(daoEntry.ID, daoEntry.RecipeId);
            return model;
        }

        public override void Store(UserCheckedRecipeModel model, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            var entry = GetEntryOrInsert(model.ID, true);
            entry.RecipeId = model.RecipeId;

            tx.Register(entry);
        }

        #endregion

    }
}
