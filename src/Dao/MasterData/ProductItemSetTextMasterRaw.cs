/*
 * Reads and writes a FlatBuffers root table whose only field, in vtable slot 0, is a vector of
 * offsets to entry tables. Readers find the root with GetRootAs, then index entries with
 * GetEntries up to EntriesLength, and Verify walks each one. Writers build the entries first and
 * pack their offsets with CreateEntriesVector. They then wrap that vector with
 * CreateProductItemSetTextMasterRaw or with the Start, AddEntries and End calls in that order.
 */
namespace Mana.Dao.MasterData
{
	using global::FlatBuffers;

	public sealed class ProductItemSetTextMasterRaw : Table
	{
		public ProductItemSetTextMasterRaw()
		{
		}

		public static ProductItemSetTextMasterRaw GetRootAsProductItemSetTextMasterRaw(ByteBuffer _bb)
		{
			return GetRootAsProductItemSetTextMasterRaw(_bb, new ProductItemSetTextMasterRaw());
		}

		public static ProductItemSetTextMasterRaw GetRootAsProductItemSetTextMasterRaw(ByteBuffer _bb, ProductItemSetTextMasterRaw obj)
		{
			// The first int at Position is a relative offset to the root table, so adding Position
			// gives the table's absolute start.
			return obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb);
		}

		public ProductItemSetTextMasterRaw __init(int _i, ByteBuffer _bb)
		{
			this.bb_pos = _i;
			this.bb = _bb;
			return this;
		}

		public ProductItemSetTextMasterRawEntry GetEntries(int j)
		{
			return this.GetEntries(new ProductItemSetTextMasterRawEntry(), j);
		}

		public ProductItemSetTextMasterRawEntry GetEntries(ProductItemSetTextMasterRawEntry obj, int j)
		{
			int num = this.__offset(4);
			// Each vector element is a 4-byte offset, so element j sits at j * 4, and __indirect
			// follows it to the entry table. j must be below EntriesLength, and an absent vector
			// returns null.
			return (num != 0) ? obj.__init(this.__indirect(this.__vector(num) + j * 4), this.bb) : null;
		}

		public int EntriesLength
		{
			get
			{
				int num = this.__offset(4);
				return (num == 0) ? 0 : this.__vector_len(num);
			}
		}

		public override void Verify()
		{
			for (int i = 0; i < this.EntriesLength; i++)
			{
				ProductItemSetTextMasterRawEntry entries = this.GetEntries(i);
				if (entries != null)
				{
					entries.Verify();
				}
			}
		}

		public static int CreateProductItemSetTextMasterRaw(FlatBufferBuilder builder, int Entries = 0)
		{
			builder.StartObject(1);
			ProductItemSetTextMasterRaw.AddEntries(builder, Entries);
			return ProductItemSetTextMasterRaw.EndProductItemSetTextMasterRaw(builder);
		}

		public static void StartProductItemSetTextMasterRaw(FlatBufferBuilder builder)
		{
			builder.StartObject(1);
		}

		public static void AddEntries(FlatBufferBuilder builder, int EntriesOffset)
		{
			builder.AddOffset(0, EntriesOffset, 0);
		}

		public static int CreateEntriesVector(FlatBufferBuilder builder, int[] data)
		{
			builder.StartVector(4, data.Length, 4);
			// Elements are added from last to first because FlatBufferBuilder writes back to
			// front, which leaves data[0] first in the finished vector.
			for (int i = data.Length - 1; i >= 0; i--)
			{
				builder.AddOffset(data[i]);
			}
			return builder.EndVector();
		}

		public static void StartEntriesVector(FlatBufferBuilder builder, int numElems)
		{
			builder.StartVector(4, numElems, 4);
		}

		public static int EndProductItemSetTextMasterRaw(FlatBufferBuilder builder)
		{
			return builder.EndObject();
		}
	}
}
