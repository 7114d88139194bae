/*
 * Holds one set of integer coefficients for CPU evaluation items: life, hand, board unit count,
 * board total stats and per-line board standing, each given separately for the player and the CPU.
 * Init parses them from a loosely typed dictionary. ToDict writes them back as long values that
 * Init can read again, and Clone copies by way of that dictionary.
 */
using UnityEngine.Scripting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// パラメータマスターデータのDAO
	/// </summary>
	public class CpuFeatureMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public CpuFeatureMasterEntry()
		{
		}

		/// <summary>
		/// Passes the dictionary to the base class; the setters below are protected, so outside
		/// code cannot change a loaded entry.
		/// </summary>
		public CpuFeatureMasterEntry( IDictionary dict ) : base( dict )
		{
		}

		/// <summary>
		/// プレイヤーのライフ項目係数
		/// </summary>
		public int PlayerLifeCoefficient { get; protected set; }

		/// <summary>
		/// CPUのライフ項目係数
		/// </summary>
		public int CpuLifeCoefficient { get; protected set; }

		/// <summary>
		/// プレイヤーの手札項目係数
		/// </summary>
		public int PlayerHandCoefficient { get; protected set; }

		/// <summary>
		/// CPUの手札項目係数
		/// </summary>
		public int CpuHandCoefficient { get; protected set; }

		/// <summary>
		/// プレイヤーの盤面ユニット数項目係数
		/// </summary>
		public int PlayerBoardUnitNumCoefficient { get; protected set; }

		/// <summary>
		/// CPUの盤面ユニット数項目係数
		/// </summary>
		public int CpuBoardUnitNumCoefficient { get; protected set; }

		/// <summary>
		/// プレイヤーの盤面ユニット合計ステータス項目係数
		/// </summary>
		public int PlayerBoardTotalStatsCoefficient { get; protected set; }

		/// <summary>
		/// CPUの盤面ユニット合計ステータス項目係数
		/// </summary>
		public int CpuBoardTotalStatsCoefficient { get; protected set; }

		/// <summary>
		/// プレイヤー盤面のラインごとの優劣項目係数
		/// </summary>
		public int PlayerBoardLineCoefficient { get; protected set; }

		/// <summary>
		/// CPU盤面のラインごとの優劣項目係数
		/// </summary>
		public int CpuBoardLineCoefficient { get; protected set; }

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
			// ID is required: Init throws before any coefficient is set if the value is absent or
			// null, or if its text is not a non-negative number within uint range.
			ID = uint.Parse( dict[ "ID" ].ToString() );
			// Each coefficient defaults to 0 when its key is missing or null, and it may be
			// negative: the string "-3" and the long -3 both give -3.
			PlayerLifeCoefficient = dict.Contains( "PlayerLifeCoefficient" ) ? ( dict[ "PlayerLifeCoefficient" ] != null ? int.Parse( dict[ "PlayerLifeCoefficient" ].ToString() ) : 0 ) : 0;
			CpuLifeCoefficient = dict.Contains( "CpuLifeCoefficient" ) ? ( dict[ "CpuLifeCoefficient" ] != null ? int.Parse( dict[ "CpuLifeCoefficient" ].ToString() ) : 0 ) : 0;
			// A value outside int range, such as 3000000000, throws OverflowException from
			// int.Parse.
			PlayerHandCoefficient = dict.Contains( "PlayerHandCoefficient" ) ? ( dict[ "PlayerHandCoefficient" ] != null ? int.Parse( dict[ "PlayerHandCoefficient" ].ToString() ) : 0 ) : 0;
			CpuHandCoefficient = dict.Contains( "CpuHandCoefficient" ) ? ( dict[ "CpuHandCoefficient" ] != null ? int.Parse( dict[ "CpuHandCoefficient" ].ToString() ) : 0 ) : 0;
			// When the dictionary is a Dictionary<string,object> like the one ToDict builds, key
			// names are matched exactly, including letter case.
			PlayerBoardUnitNumCoefficient = dict.Contains( "PlayerBoardUnitNumCoefficient" ) ? ( dict[ "PlayerBoardUnitNumCoefficient" ] != null ? int.Parse( dict[ "PlayerBoardUnitNumCoefficient" ].ToString() ) : 0 ) : 0;
			CpuBoardUnitNumCoefficient = dict.Contains( "CpuBoardUnitNumCoefficient" ) ? ( dict[ "CpuBoardUnitNumCoefficient" ] != null ? int.Parse( dict[ "CpuBoardUnitNumCoefficient" ].ToString() ) : 0 ) : 0;
			PlayerBoardTotalStatsCoefficient = dict.Contains( "PlayerBoardTotalStatsCoefficient" ) ? ( dict[ "PlayerBoardTotalStatsCoefficient" ] != null ? int.Parse( dict[ "PlayerBoardTotalStatsCoefficient" ].ToString() ) : 0 ) : 0;
			CpuBoardTotalStatsCoefficient = dict.Contains( "CpuBoardTotalStatsCoefficient" ) ? ( dict[ "CpuBoardTotalStatsCoefficient" ] != null ? int.Parse( dict[ "CpuBoardTotalStatsCoefficient" ].ToString() ) : 0 ) : 0;
			PlayerBoardLineCoefficient = dict.Contains( "PlayerBoardLineCoefficient" ) ? ( dict[ "PlayerBoardLineCoefficient" ] != null ? int.Parse( dict[ "PlayerBoardLineCoefficient" ].ToString() ) : 0 ) : 0;
			CpuBoardLineCoefficient = dict.Contains( "CpuBoardLineCoefficient" ) ? ( dict[ "CpuBoardLineCoefficient" ] != null ? int.Parse( dict[ "CpuBoardLineCoefficient" ].ToString() ) : 0 ) : 0;
		}

		[Preserve]
		public override IDictionary ToDict()
		{
			var dict = new Dictionary<string,object>();
			dict[ "ID" ] = (long)ID;
			// Widening to long keeps every int value, and Init reads it back through its string
			// form, so -3 round-trips as "-3".
			dict[ "PlayerLifeCoefficient" ] = (long)PlayerLifeCoefficient;
			dict[ "CpuLifeCoefficient" ] = (long)CpuLifeCoefficient;
			dict[ "PlayerHandCoefficient" ] = (long)PlayerHandCoefficient;
			dict[ "CpuHandCoefficient" ] = (long)CpuHandCoefficient;
			dict[ "PlayerBoardUnitNumCoefficient" ] = (long)PlayerBoardUnitNumCoefficient;
			dict[ "CpuBoardUnitNumCoefficient" ] = (long)CpuBoardUnitNumCoefficient;
			dict[ "PlayerBoardTotalStatsCoefficient" ] = (long)PlayerBoardTotalStatsCoefficient;
			dict[ "CpuBoardTotalStatsCoefficient" ] = (long)CpuBoardTotalStatsCoefficient;
			dict[ "PlayerBoardLineCoefficient" ] = (long)PlayerBoardLineCoefficient;
			dict[ "CpuBoardLineCoefficient" ] = (long)CpuBoardLineCoefficient;
			return dict;
		}

		[Preserve]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			// The copy goes through ToDict, so every coefficient that ToDict writes is carried
			// into the dictionary given to the new entry.
			return new CpuFeatureMasterEntry( ToDict() );
		}
	}
}
