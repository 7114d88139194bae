/*
 * Records one deck recipe id the player has already seen, with the row's own ID; both are fixed at
 * construction.
 */
namespace Mana.Model.PlayerData
{
	// 確認済みのデッキレシピ
	public class UserCheckedRecipeModel
	{
		public UserCheckedRecipeModel()
		{
		}

		public UserCheckedRecipeModel(uint id, uint recipeId)
		{
			ID = id;
			RecipeId = recipeId;
		}

		public uint ID { get; private set; }

		public uint RecipeId { get; private set; }
	}
}
