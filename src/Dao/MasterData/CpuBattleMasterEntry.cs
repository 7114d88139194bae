/*
 * Holds the setup of one CPU battle: hit points, AI logic, both decks and guardians, display
 * overrides, rule flags and background. Init reads the fields out of a loosely typed dictionary
 * and parses each value through its string form. ToDict writes the fields back with integers
 * widened to long, in shapes that Init can read again. Clone makes a copy by handing that
 * dictionary to the dictionary constructor.
 */
using UnityEngine.Scripting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// パラメータマスターデータのDAO
	/// </summary>
	public class CpuBattleMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public CpuBattleMasterEntry()
		{
		}

		/// <summary>
		/// Hands the dictionary to the base class; the properties below have protected setters, so
		/// only this class or a subclass can set them.
		/// </summary>
		public CpuBattleMasterEntry( IDictionary dict ) : base( dict )
		{
		}

		/// <summary>
		/// プレイヤーHP
		/// </summary>
		public int PlayerHp { get; protected set; }

		/// <summary>
		/// CPUのHP
		/// </summary>
		public int EnemyHp { get; protected set; }

		/// <summary>
		/// ロジックの種類
		/// </summary>
		public AILogicType AILogicType { get; protected set; }

		/// <summary>
		/// ロジックマスタのID
		/// </summary>
		public uint AILogicId { get; protected set; }

		/// <summary>
		/// CPUのデッキID
		/// </summary>
		public uint[] EnemyCardIds { get; protected set; }

		/// <summary>
		/// CPUの女神ID
		/// </summary>
		public uint EnemyGuardianId { get; protected set; }

		/// <summary>
		/// プレイヤーのデッキID
		/// </summary>
		public uint[] PlayerCardIds { get; protected set; }

		/// <summary>
		/// プレイヤーの女神ID
		/// </summary>
		public uint PlayerGuardianId { get; protected set; }

		/// <summary>
		/// (CPU専用)必要に応じてCPUの表示名を設定できる
		/// </summary>
		public string OptionalEnemyName { get; protected set; }

		/// <summary>
		/// (CPU专用)必要に应じてCPUのチームIDを设定できる
		/// </summary>
		public uint OptionalEnemyAllianceId { get; protected set; }

		/// <summary>
		/// プレイヤーのデッキをｼｬｯﾌﾙするかどうか
		/// </summary>
		public bool IsPlayerDeckShuffle { get; protected set; }

		/// <summary>
		/// CPUのデッキをｼｬｯﾌﾙするかどうか
		/// </summary>
		public bool IsEnemyDeckShuffle { get; protected set; }

		/// <summary>
		/// 先攻かどうか
		/// </summary>
		public bool IsFirstAttacker { get; protected set; }
		/// <summary>
		/// 時間制限があるかどうか
		/// </summary>
		public bool HasTimeLimit { get; protected set; }

		/// <summary>
		/// マリガンがあるかどうか
		/// </summary>
		public bool HasMulligan { get; protected set; }

		/// <summary>
		/// メニューボタンがあるかどうか
		/// </summary>
		public bool HasMenu { get; protected set; }

		/// <summary>
		/// 守護獣吹き出しのカットインチャットが可能かどうか
		/// </summary>
		public bool HasGuardianChat { get; protected set; }

		/// <summary>
		/// バトル背景ID
		/// </summary>
		public uint BackgroundId { get; protected set; }

		public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
		{
		}

		[Preserve]
		public override void Init( IDictionary dict )
		{
			// ID has no Contains check, so Init throws if the value is absent or null, or if its
			// text is not a non-negative whole number within uint range.
			ID = uint.Parse( dict[ "ID" ].ToString() );
			// Optional numbers fall back to 0 when the key is missing or its value is null; a
			// present value such as the long 20 or the string "20" parses to 20, while "abc"
			// throws FormatException.
			PlayerHp = dict.Contains( "PlayerHp" ) ? ( dict[ "PlayerHp" ] != null ? int.Parse( dict[ "PlayerHp" ].ToString() ) : 0 ) : 0;
			EnemyHp = dict.Contains( "EnemyHp" ) ? ( dict[ "EnemyHp" ] != null ? int.Parse( dict[ "EnemyHp" ].ToString() ) : 0 ) : 0;
			// AILogicType is required, like ID; the integer is cast straight to the enum, so a
			// value with no matching member is kept as a raw number.
			AILogicType = (AILogicType)( int.Parse( dict[ "AILogicType" ].ToString() ) );
			AILogicId = dict.Contains( "AILogicId" ) ? ( dict[ "AILogicId" ] != null ? (uint)( uint.Parse( dict[ "AILogicId" ].ToString() ) ) : 0 ) : 0;
			// OfType<object> drops null elements before parsing, so a list holding 3, null, 8
			// yields {3, 8}; a missing or null list leaves the property null rather than empty.
			EnemyCardIds = dict.Contains( "EnemyCardIds" ) ? ( dict[ "EnemyCardIds" ] != null ? ( (IList)dict[ "EnemyCardIds" ] ).OfType<object>( ).Select<object, uint>( _ => _ != null ? uint.Parse( _.ToString() ) : 0 ).ToArray() : null ) : null;
			EnemyGuardianId = dict.Contains( "EnemyGuardianId" ) ? ( dict[ "EnemyGuardianId" ] != null ? (uint)( uint.Parse( dict[ "EnemyGuardianId" ].ToString() ) ) : 0 ) : 0;
			PlayerCardIds = dict.Contains( "PlayerCardIds" ) ? ( dict[ "PlayerCardIds" ] != null ? ( (IList)dict[ "PlayerCardIds" ] ).OfType<object>( ).Select<object, uint>( _ => _ != null ? uint.Parse( _.ToString() ) : 0 ).ToArray() : null ) : null;
			PlayerGuardianId = dict.Contains( "PlayerGuardianId" ) ? ( dict[ "PlayerGuardianId" ] != null ? (uint)( uint.Parse( dict[ "PlayerGuardianId" ].ToString() ) ) : 0 ) : 0;
			// A value that is not a string, such as a number, yields null through the as cast.
			OptionalEnemyName = dict.Contains( "OptionalEnemyName" ) ? ( dict[ "OptionalEnemyName" ] != null ? dict[ "OptionalEnemyName" ] as string : null ) : null;
			OptionalEnemyAllianceId = dict.Contains( "OptionalEnemyAllianceId" ) ? ( dict[ "OptionalEnemyAllianceId" ] != null ? (uint)( uint.Parse( dict[ "OptionalEnemyAllianceId" ].ToString() ) ) : 0 ) : 0;
			// bool.Parse accepts only true or false text, in any letter case. A boxed true works
			// because its ToString gives "True", but the number 1 throws FormatException.
			IsPlayerDeckShuffle = dict.Contains( "IsPlayerDeckShuffle" ) ? ( dict[ "IsPlayerDeckShuffle" ] != null ? bool.Parse( dict[ "IsPlayerDeckShuffle" ].ToString() ) : false ) : false;
			IsEnemyDeckShuffle = dict.Contains( "IsEnemyDeckShuffle" ) ? ( dict[ "IsEnemyDeckShuffle" ] != null ? bool.Parse( dict[ "IsEnemyDeckShuffle" ].ToString() ) : false ) : false;
			IsFirstAttacker = dict.Contains( "IsFirstAttacker" ) ? ( dict[ "IsFirstAttacker" ] != null ? bool.Parse( dict[ "IsFirstAttacker" ].ToString() ) : false ) : false;
			HasTimeLimit = dict.Contains( "HasTimeLimit" ) ? ( dict[ "HasTimeLimit" ] != null ? bool.Parse( dict[ "HasTimeLimit" ].ToString() ) : false ) : false;
			HasMulligan = dict.Contains( "HasMulligan" ) ? ( dict[ "HasMulligan" ] != null ? bool.Parse( dict[ "HasMulligan" ].ToString() ) : false ) : false;
			HasMenu = dict.Contains( "HasMenu" ) ? ( dict[ "HasMenu" ] != null ? bool.Parse( dict[ "HasMenu" ].ToString() ) : false ) : false;
			HasGuardianChat = dict.Contains( "HasGuardianChat" ) ? ( dict[ "HasGuardianChat" ] != null ? bool.Parse( dict[ "HasGuardianChat" ].ToString() ) : false ) : false;
			BackgroundId = dict.Contains( "BackgroundId" ) ? ( dict[ "BackgroundId" ] != null ? (uint)( uint.Parse( dict[ "BackgroundId" ].ToString() ) ) : 0 ) : 0;
		}

		[Preserve]
		public override IDictionary ToDict()
		{
			var dict = new Dictionary<string,object>();
			// Unsigned and signed integers are widened to long, which holds every uint and int
			// value without loss.
			dict[ "ID" ] = (long)ID;
			dict[ "PlayerHp" ] = (long)PlayerHp;
			dict[ "EnemyHp" ] = (long)EnemyHp;
			// The enum goes out as its int value, which Init casts back.
			dict[ "AILogicType" ] = (int)( AILogicType );
			dict[ "AILogicId" ] = (long)AILogicId;
			// Card ID arrays become long[], which Init reads back through IList; null stays null.
			dict[ "EnemyCardIds" ] = EnemyCardIds != null ? EnemyCardIds.Select( _ => (long)_ ).ToArray() : null;
			dict[ "EnemyGuardianId" ] = (long)EnemyGuardianId;
			dict[ "PlayerCardIds" ] = PlayerCardIds != null ? PlayerCardIds.Select( _ => (long)_ ).ToArray() : null;
			dict[ "PlayerGuardianId" ] = (long)PlayerGuardianId;
			dict[ "OptionalEnemyName" ] = OptionalEnemyName;
			dict[ "OptionalEnemyAllianceId" ] = (long)OptionalEnemyAllianceId;
			dict[ "IsPlayerDeckShuffle" ] = IsPlayerDeckShuffle;
			dict[ "IsEnemyDeckShuffle" ] = IsEnemyDeckShuffle;
			dict[ "IsFirstAttacker" ] = IsFirstAttacker;
			dict[ "HasTimeLimit" ] = HasTimeLimit;
			dict[ "HasMulligan" ] = HasMulligan;
			dict[ "HasMenu" ] = HasMenu;
			dict[ "HasGuardianChat" ] = HasGuardianChat;
			dict[ "BackgroundId" ] = (long)BackgroundId;
			return dict;
		}

		[Preserve]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			// The copy is built from ToDict output, so a field left out of ToDict would not reach
			// the dictionary the new entry receives.
			return new CpuBattleMasterEntry( ToDict() );
		}
	}
}
