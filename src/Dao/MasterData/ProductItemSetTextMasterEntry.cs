/*
 * Holds one text record with a uint ID and a Name. Create copies both values from a FlatBuffers
 * raw entry, so an absent raw ID arrives as 0 and an absent Name as null.
 */
using MIDEFEN.Repository;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
	public class ProductItemSetTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint>
	{
		public ProductItemSetTextMasterEntry()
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

		public static ProductItemSetTextMasterEntry Create(ProductItemSetTextMasterRawEntry source)
		{
			return new ProductItemSetTextMasterEntry
			{
				ID = source.ID,
				Name = source.Name
			};
		}
	}
}
