/*
 * Plain copy of one label text row. Create reads ID and Name from a raw FlatBuffers accessor once,
 * so later reads don't touch the buffer.
 */
namespace Mana.Dao.MasterData
{

using TeldaRel.Transaction;

public class DeckRecipeLabelTextMasterEntry : IDaoEntry, MIDEFEN.Repository.IFlatbuffersDaoEntry<uint>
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

	public static DeckRecipeLabelTextMasterEntry Create(Mana.Dao.MasterData.DeckRecipeLabelTextMasterRawEntry source)
	{
		return new DeckRecipeLabelTextMasterEntry()
		{
			ID = source.ID
			,Name = source.Name
			,
		};
	}
}

}
