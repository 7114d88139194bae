/*
 * DAO for currency entries, built on MasterDaoBase from either a list or a dictionary. CloneRaw
 * copies it by passing the base class's ToDict output to the dictionary constructor.
 */
using UnityEngine.Scripting;
using System.Collections;
using System.Collections.Generic;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// パラメータマスターデータのDAO
	/// </summary>
	public class CurrencyMaster : TeldaRel.Transaction.MasterDaoBase<CurrencyMasterEntry>
	{
		/// <summary>
		/// 初期化用のリストを渡すコンストラクタ
		/// </summary>
		/// <param name="list">初期化用リスト</param>
		public CurrencyMaster( IList list ) : base( list )
		{
		}

		/// <summary>
		/// 初期化用のディクショナリを渡すコンストラクタ
		/// </summary>
		/// <param name="dict">初期化用ディクショナリ</param>
		public CurrencyMaster( IDictionary dict ) : base( dict )
		{
		}

		[Preserve]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			return new CurrencyMaster( ToDict() );
		}
	}
}
