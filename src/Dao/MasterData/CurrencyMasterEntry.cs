/*
 * Holds one currency definition: a name, a description and a holding cap. Init reads them from a
 * loosely typed dictionary, ToDict writes them back, and Clone copies through that dictionary.
 */
using UnityEngine.Scripting;
using System.Collections;
using System.Collections.Generic;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// パラメータマスターデータのDAO
	/// </summary>
	public class CurrencyMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public CurrencyMasterEntry()
		{
		}

		public CurrencyMasterEntry( IDictionary dict ) : base( dict )
		{
		}

		/// <summary>
		/// 所持通貨名
		/// </summary>
		public string Name { get; protected set; }

		/// <summary>
		/// 所持通貨の説明
		/// </summary>
		public string Description { get; protected set; }

		/// <summary>
		/// 最大所持可能数
		/// </summary>
		public uint MaxCount { get; protected set; }

		/// <summary>
		/// マスターデータのスキーマのバージョン
		/// </summary>
		/// <param name="dataSchemaVersion">変換前のデータスキーマのバージョン</param>
		/// <param name="dict">変換前のデータ</param>
		public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
		{
		}

		[Preserve]
		public override void Init( IDictionary dict )
		{
			// Every field here is read without a Contains check, so Init throws if ID or MaxCount
			// is missing or null.
			ID = uint.Parse( dict[ "ID" ].ToString() );
			// A value that is not a string leaves Name or Description null instead of throwing.
			Name = dict[ "Name" ] as string;
			Description = dict[ "Description" ] as string;
			MaxCount = uint.Parse( dict[ "MaxCount" ].ToString() );
		}

		[Preserve]
		public override IDictionary ToDict()
		{
			var dict = new Dictionary<string,object>();
			dict[ "ID" ] = (long)ID;
			dict[ "Name" ] = Name;
			dict[ "Description" ] = Description;
			dict[ "MaxCount" ] = (long)MaxCount;
			return dict;
		}

		[Preserve]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			return new CurrencyMasterEntry( ToDict() );
		}
	}
}
