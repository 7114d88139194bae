/*
 * Detached copy of one deck recipe text row. Create reads ID, Name, Title, Description and Url
 * from a raw accessor once, so absent strings stay null.
 */
namespace Mana.Dao.MasterData
{

using TeldaRel.Transaction;

public class DeckRecipeTextMasterEntry : IDaoEntry, MIDEFEN.Repository.IFlatbuffersDaoEntry<uint>
{
	public string IDAsString
	{
		get
		{
			return ID.ToString();
		}
	}

	public uint ID{ get; set; }
	public string Name{ get; set; }
	public string Title{ get; set; }
	public string Description{ get; set; }
	public string Url{ get; set; }

	public static DeckRecipeTextMasterEntry Create(Mana.Dao.MasterData.DeckRecipeTextMasterRawEntry source)
	{
		return new DeckRecipeTextMasterEntry()
		{
			ID = source.ID
			,Name = source.Name
			,Title = source.Title
			,Description = source.Description
			,Url = source.Url != null ? source.Url : null
		};
	}
}

}
