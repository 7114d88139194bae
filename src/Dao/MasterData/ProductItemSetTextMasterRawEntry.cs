/*
 * Reads and builds one FlatBuffers entry table with a uint ID in slot 0 and a string Name in slot
 * 1. Each getter looks up its field's vtable offset and returns a default when the field was not
 * written. To build one, create the Name string in the builder before starting the table, then
 * pass its offset in.
 */
using FlatBuffers;

namespace Mana.Dao.MasterData
{
	public sealed class ProductItemSetTextMasterRawEntry : Table
	{
		public ProductItemSetTextMasterRawEntry()
		{
		}

		public static ProductItemSetTextMasterRawEntry GetRootAsProductItemSetTextMasterRawEntry(ByteBuffer _bb)
		{
			return Mana.Dao.MasterData.ProductItemSetTextMasterRawEntry.GetRootAsProductItemSetTextMasterRawEntry(_bb, new Mana.Dao.MasterData.ProductItemSetTextMasterRawEntry());
		}

		public static Mana.Dao.MasterData.ProductItemSetTextMasterRawEntry GetRootAsProductItemSetTextMasterRawEntry(ByteBuffer _bb, Mana.Dao.MasterData.ProductItemSetTextMasterRawEntry obj)
		{
			return obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb);
		}

		public Mana.Dao.MasterData.ProductItemSetTextMasterRawEntry __init(int _i, ByteBuffer _bb)
		{
			this.bb_pos = _i;
			this.bb = _bb;
			return this;
		}

		public uint ID
		{
			get
			{
				int num = this.__offset(4);
				// __offset returns 0 for a field missing from the vtable, so an unwritten ID reads
				// back as 0.
				return (num != 0) ? this.bb.GetUint(num + this.bb_pos) : 0U;
			}
		}

		public string Name
		{
			get
			{
				int num = this.__offset(6);
				return (num != 0) ? this.__string(num + this.bb_pos) : null;
			}
		}

		public override void Verify()
		{
			// Verify only reads both fields and checks nothing further.
			uint id = this.ID;
			string name = this.Name;
		}

		public static int CreateProductItemSetTextMasterRawEntry(FlatBufferBuilder builder, uint ID = 0U, int Name = 0)
		{
			builder.StartObject(2);
			Mana.Dao.MasterData.ProductItemSetTextMasterRawEntry.AddName(builder, Name);
			Mana.Dao.MasterData.ProductItemSetTextMasterRawEntry.AddID(builder, ID);
			return Mana.Dao.MasterData.ProductItemSetTextMasterRawEntry.EndProductItemSetTextMasterRawEntry(builder);
		}

		public static void StartProductItemSetTextMasterRawEntry(FlatBufferBuilder builder)
		{
			builder.StartObject(2);
		}

		public static void AddID(FlatBufferBuilder builder, uint ID)
		{
			// The default passed here is 0, so an ID of 0 is left out of the table and later read
			// back through the default path as 0 anyway.
			builder.AddUint(0, ID, 0U);
		}

		public static void AddName(FlatBufferBuilder builder, int NameOffset)
		{
			builder.AddOffset(1, NameOffset, 0);
		}

		public static int EndProductItemSetTextMasterRawEntry(FlatBufferBuilder builder)
		{
			return builder.EndObject();
		}
	}
}
