/*
 * Reads the mission text master (ID, title and description per mission) from a FlatBuffers buffer.
 * MissionTextMasterRaw and MissionTextMasterRawEntry are table accessors over the bytes and also
 * hold the builder helpers that write that layout. MissionTextMaster wraps the root table. On
 * first use it builds a dictionary from ID to vector index, and it copies raw rows into plain
 * MissionTextMasterEntry objects, all at once when Entries is read or one at a time in GetEntry.
 * Lookups by ID go through the dictionary, and whole-set queries go through the cached Entries
 * array.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using FlatBuffers;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// Mission Text Masterによってクエリできる要素オブジェクト。
	/// </summary>
	public sealed class MissionTextMasterRaw : Table 
	{
		public static MissionTextMasterRaw GetRootAsMissionTextMasterRaw(ByteBuffer _bb) { return GetRootAsMissionTextMasterRaw(_bb, new MissionTextMasterRaw()); }
		/// <summary>
		/// The first int at the buffer position is the offset of the root table relative to that
		/// position, so the table starts at their sum.
		/// </summary>
		public static MissionTextMasterRaw GetRootAsMissionTextMasterRaw(ByteBuffer _bb, MissionTextMasterRaw obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
		public MissionTextMasterRaw __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

		public MissionTextMasterRawEntry GetEntries(int j) { return GetEntries(new MissionTextMasterRawEntry(), j); }
		/// <summary>
		/// Vtable offset 4 is field slot 0. Each element of the vector is a 4-byte relative offset
		/// that __indirect resolves to the entry table. When the field is absent, the result is
		/// null.
		/// </summary>
		public MissionTextMasterRawEntry GetEntries(MissionTextMasterRawEntry obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
		/// <summary>
		/// An absent entries field gives length 0, so loops over the entries run zero times instead
		/// of failing.
		/// </summary>
		public int EntriesLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

		/// <summary>
		/// Walks every entry and reads its fields, so a malformed buffer fails here rather than at
		/// a later lookup.
		/// </summary>
		public override void Verify()
		{
			for (var i = 0; i < EntriesLength; i++)
			{
				this.GetEntries( i )?.Verify();
			}
		}

		/// <summary>
		/// Entries must be an offset from a vector finished earlier, such as the result of
		/// CreateEntriesVector. A value of 0 equals the field default, so no entries field is
		/// written.
		/// </summary>
		public static int CreateMissionTextMasterRaw(FlatBufferBuilder builder,
			 int Entries = 0) 
		{
			builder.StartObject(1);
			MissionTextMasterRaw.AddEntries(builder, Entries);
			return MissionTextMasterRaw.EndMissionTextMasterRaw(builder);
		}

		public static void StartMissionTextMasterRaw(FlatBufferBuilder builder) { builder.StartObject(1); }
		public static void AddEntries(FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset(0, EntriesOffset, 0); }
		/// <summary>
		/// Offsets are added from the last element to the first because the builder writes
		/// backwards, which leaves data[0] first when read.
		/// </summary>
		public static int CreateEntriesVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i]); return builder.EndVector(); }
		public static void StartEntriesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
		public static int EndMissionTextMasterRaw(FlatBufferBuilder builder) {
			int o = builder.EndObject();
			return o;
		}
	};

	/// <summary>
	/// Mission Text Masterによってクエリできる要素オブジェクト。
	/// </summary>
	public sealed class MissionTextMasterRawEntry : Table 
	{
		public static MissionTextMasterRawEntry GetRootAsMissionTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsMissionTextMasterRawEntry(_bb, new MissionTextMasterRawEntry()); }
		public static MissionTextMasterRawEntry GetRootAsMissionTextMasterRawEntry(ByteBuffer _bb, MissionTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
		public MissionTextMasterRawEntry __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

		/// <summary>
		/// このマスタのIDカラム。
		/// </summary>
		public uint ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (uint)0; } }
		/// <summary>
		/// ミッションタイトル
		/// </summary>
		public string Title { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }
		/// <summary>
		/// ミッション説明
		/// </summary>
		public string Description { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }

		/// <summary>
		/// Only touches each field so that reading it fails on a bad offset. The values are not
		/// checked.
		/// </summary>
		public override void Verify()
		{
			var num1 = this.ID;
			var str1 = this.Title;
			var str2 = this.Description;
		}

		/// <summary>
		/// Title and Description take offsets of strings created before this call, because the
		/// builder cannot start a string while an object is open. The fields are added in reverse,
		/// but each Add call names its slot explicitly, so the order of calls does not change the
		/// layout.
		/// </summary>
		public static int CreateMissionTextMasterRawEntry(FlatBufferBuilder builder,
			 uint ID = 0,
			 int Title = 0,
			 int Description = 0) 
		{
			builder.StartObject(3);
			MissionTextMasterRawEntry.AddDescription(builder, Description);
			MissionTextMasterRawEntry.AddTitle(builder, Title);
			MissionTextMasterRawEntry.AddID(builder, ID);
			return MissionTextMasterRawEntry.EndMissionTextMasterRawEntry(builder);
		}

		public static void StartMissionTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(3); }
		/// <summary>
		/// An ID equal to the default 0 is not stored, and reading the ID back still gives 0
		/// because an absent field reads as (uint)0.
		/// </summary>
		public static void AddID(FlatBufferBuilder builder, uint ID) { builder.AddUint(0, ID, 0); }
		public static void AddTitle(FlatBufferBuilder builder, int TitleOffset) { builder.AddOffset(1, TitleOffset, 0); }
		public static void AddDescription(FlatBufferBuilder builder, int DescriptionOffset) { builder.AddOffset(2, DescriptionOffset, 0); }
		public static int EndMissionTextMasterRawEntry(FlatBufferBuilder builder) {
			int o = builder.EndObject();
			return o;
		}
	};
}


namespace Mana.Dao.MasterData
{
	/// <summary>
	/// Mission Text Masterのエントリクラス。
	/// </summary>
	public class MissionTextMasterEntry : TeldaRel.Transaction.IDaoEntry, IFlatbuffersDaoEntry<uint>
	{
		public MissionTextMasterEntry()
		{
		}

		public string IDAsString { get { return ID.ToString(); } }

		#region Save data.

		/// <summary>
		/// このマスタのIDカラム。
		/// </summary>
		public uint ID { get; set; }

		/// <summary>
		/// ミッションタイトル
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// ミッション説明
		/// </summary>
		public string Description { get; set; }

		#endregion

		/// <summary>
		/// Copies every field out of the buffer once, so later reads of Title and Description do
		/// not decode the strings again. A table without a Title or Description field gives null
		/// here.
		/// </summary>
		public static MissionTextMasterEntry Create(MissionTextMasterRawEntry source)
		{
			return new MissionTextMasterEntry
			{
				ID = source.ID,
				Title = source.Title,
				Description = source.Description,
				 
			};
		}
	}
}

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// Mission Text Masterのクラス。
	/// </summary>
	public class MissionTextMaster : IFlatbuffersDao<MissionTextMasterEntry, uint>
	{
		/// <summary>
		/// 属性を指定して要素を素早く走査するためのキャッシュディクショナリ。
		/// </summary>
		Dictionary<uint, int> identityDict;
		/// <summary>
		/// Built on the first lookup and then reused. Since master is set only in the constructor,
		/// the dictionary never goes stale.
		/// </summary>
		Dictionary<uint, int> IdentityDict() => identityDict ?? (identityDict = CreateIdentityDictionary(master));

		/// <summary>
		/// マスタのflatbuffers RAWアクセサ。
		/// </summary>
		public MissionTextMasterRaw Raw => master;

		/// <summary>
		/// マスタのRAW ROOT。
		/// </summary>
		MissionTextMasterRaw master;

		/// <summary>
		/// このマスタが持つ要素のエントリアクセサ。
		/// </summary>
		public MissionTextMasterEntry[] Entries
		{
			// The whole array is filled on the first read and the same array is returned
			// afterwards, so callers share one set of entry objects.
			get
			{
				if (entries == null)
				{
					entries = new MissionTextMasterEntry[master.EntriesLength];
					for (var i = 0; i < master.EntriesLength; i++)
					{
						entries[i] = MissionTextMasterEntry.Create(master.GetEntries(i));
					}
				}

				return entries;
			}
		}
		
		/// <summary>
		/// このマスタが持つ要素のエントリアクセサ配列キャッシュ。
		/// </summary>
		MissionTextMasterEntry[] entries;

		public MissionTextMaster(byte[] buffer)
		{
			// Only the root offset is read here. Entries, strings and the ID dictionary are read
			// later, on demand.
			this.master = MissionTextMasterRaw.GetRootAsMissionTextMasterRaw(new ByteBuffer(buffer));
		}

		/// <summary>
		/// 要素を素早く走査するためのキャッシュディクショナリを生成する。
		/// </summary>
		/// <returns>IDから要素位置を引くキャッシュディクショナリ。</returns>
		/// <param name="source">すべてが含まれているエレメントデータ。</param>
		Dictionary<uint, int> CreateIdentityDictionary(MissionTextMasterRaw source)
		{
			var identityDict = new Dictionary<uint, int>();
			// One accessor is reused for every row, so the scan allocates no table object per
			// entry.
			var entry = new MissionTextMasterRawEntry();

			for (var j = 0; j < source.EntriesLength; ++j)
			{
				var k = source.GetEntries(entry, j).ID;
				// With duplicate IDs the later index wins: IDs [5, 5] map 5 to index 1, so the
				// first row cannot be reached by ID.
				identityDict[k] = j;
			}

			return identityDict;
		}

		/// <summary>
		/// 一致の存在を確認し、与えられたパラメータから要素を返す。
		/// </summary>
		/// <returns>存在を示す該当要素。</returns>
		public MissionTextMasterEntry GetEntry( uint id )
		{
			int result;
			if( !IdentityDict().TryGetValue( id, out result ) )
			{
				return null;
			}

			// Once Entries has been read, the cached object is returned. Before that, each call
			// builds a new entry, so two lookups of the same ID give equal but separate objects.
			return ( ( this.entries != null ) && ( this.entries[result] != null ) ) ? this.entries[result] : MissionTextMasterEntry.Create(master.GetEntries(result));
		}

		/// <summary>
		/// 複数の一致の存在を確認し、リストを返す。
		/// </summary>
		/// <returns>存在を示す該当要素。</returns>
		public IList<MissionTextMasterEntry> GetEntries(uint[] ids)
		{
			var list = new List<MissionTextMasterEntry>();

			// Keeps the order of ids and skips IDs that are not found. Duplicate IDs give the same
			// entry more than once.
			for (var i = 0; i < ids.Length; ++i)
			{
				var entry = GetEntry( ids[ i ] );
				if (entry != null)
				{ 
					list.Add( entry );
				}
			}

			return list;
		}

		/// <summary>
		/// すべての要素を返す。
		/// </summary>
		/// <returns>すべての要素のリスト。</returns>
		public IList<MissionTextMasterEntry> GetAllEntries()
		{
			// The list is new, but its items are the cached entries, and their setters are public,
			// so changing one changes what later calls return.
			return Entries.ToList();
		}

		/// <summary>
		/// すべての与えられた述語を満たす要素を返す。
		/// このメソッドは生成リストを返すため、結果に関係なく、使用時は少し遅いです。
		/// リスト内ではフィルタリングが簡単な読み取りパラメータを使うことを検討してください。
		/// </summary>
		/// <returns>与えられた述語を満たす要素のリスト。</returns>
		public IList<MissionTextMasterEntry> GetAllMatchedEntries(System.Predicate<MissionTextMasterEntry> predicate) 
		{
			// Builds the full Entries cache first, then filters it into a new list.
			return Entries.Where( entry => predicate( entry ) ).ToList();
		}

		/// <summary>
		/// 一致の存在を確認する。
		/// </summary>
		/// <returns>存在すればtrue。</returns>
		public bool Exists( uint id )
		{
			return IdentityDict().ContainsKey( id );
		}
	}
}
