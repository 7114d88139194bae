/*
 * Plain data record for one card tribe text row, holding a numeric ID and a name; Create copies
 * both values out of a FlatBuffers row, and IDAsString formats the ID in decimal.
 */
using Mana.Dao.MasterData;

namespace Mana.Dao.MasterData
{
	public class CardTribeTextMasterEntry : TeldaRel.Transaction.IDaoEntry, MIDEFEN.Repository.IFlatbuffersDaoEntry<uint>
	{
		public CardTribeTextMasterEntry()
		{
		}

		public string IDAsString
		{
			get
			{
				return ID.ToString();
			}
		}

		public uint ID
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public static CardTribeTextMasterEntry Create(CardTribeTextMasterRawEntry source)
		{
			return new CardTribeTextMasterEntry
			{
				ID = source.ID,
				Name = source.Name,
			};
		}
	}
}
