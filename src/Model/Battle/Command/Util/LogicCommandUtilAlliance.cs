/*
 * Turns an alliance id from skill data into either a concrete alliance id or one of two wildcards,
 * then answers whether a card's alliance matches it and whether titans are targeted. The
 * constructor resolves the relative codes 101 (self) and 102 (opponent) through the guardian of
 * the command source user or of that user's opponent. Every other value, including wildcards 0 and
 * 999, is stored unchanged.
 */
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.BattleLog.Target;
using Mana.Model.Card.Ability;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command.Util
{
	/// <summary>
	/// LogicCommand用のアライアンスUtilクラス。
	/// </summary>
	public class LogicCommandUtilAlliance : LogicCommandUtilBase
	{
		//! 対象のアライアンスID
		uint _targetAllianceId;

		/// <summary>
		/// LogicCommandUtilAllianceのインスタンスを初期化する。
		/// </summary>
		public LogicCommandUtilAlliance( BattleInfo battleInfo, CommandSource commandSource, uint targetAllianceId )
		: base( battleInfo, commandSource )
		{
			// For example, 101 becomes the alliance of the acting user's guardian, so the later
			// checks compare against a real id.
			if( targetAllianceId == (uint)_SpecialAllianceId.SelfAllianceId )
			{
				this._targetAllianceId = _battleInfo.GetUserByUserId( _commandSource.userId ).GuardianModel.AllianceId;
			}
			else if( targetAllianceId == (uint)_SpecialAllianceId.OpponentAllianceId )
			{
				// 102 resolves through the opponent of the command source user rather than through
				// the card's controller.
				this._targetAllianceId = _battleInfo.GetOpponentBattleUserOf( _commandSource.userId ).GuardianModel.AllianceId;
			}
			else
			{
				this._targetAllianceId = targetAllianceId;
			}
		}

		/// <summary>
		/// タイタン識別子を対象に含むかどうか。
		/// </summary>
		/// <returns>含む：true、含まない：false。</returns>
		public bool ShouldIncludeTitans()
		{
			// True for wildcard 999, or when the resolved id is the titans alliance itself.
			// Wildcard 0 returns false here even though it matches every other alliance.
			return ( _targetAllianceId == (uint)_SpecialAllianceId.AllAllianceIncludedTitans ) ||
				( _targetAllianceId == Config.ALLIANCE_TITANS_ID );
		}

		/// <summary>
		/// アライアンスの条件を満たすかどうか。
		/// </summary>
		/// <param name="cardAllianceId">対象カードのアライアンスID。</param>
		/// <returns>満たす：true、満たさない：false。</returns>
		public bool SatisfiesAllianceCondition( uint cardAllianceId )
		{
			bool ret = false;
			if( _targetAllianceId == (uint)_SpecialAllianceId.AllAllianceIncludedTitans )
			{
				ret = true;
			}
			else if ( _targetAllianceId == (uint)_SpecialAllianceId.AllAllianceExcludedTitans )
			{
				// Wildcard 0 accepts every alliance except the titans one.
				ret = ( cardAllianceId != Config.ALLIANCE_TITANS_ID );
			}
			else
			{
				// A concrete id needs an exact match: with a resolved id of 3, card alliance 3
				// gives true and 4 gives false.
				ret = ( cardAllianceId == _targetAllianceId );
			}
			return ret;
		}

		/// <summary>
		/// 特殊アライアンスID。
		/// </summary>
		enum _SpecialAllianceId : uint
		{
			//!	全種族(Titan除く)
			AllAllianceExcludedTitans	= 0,

			//! 自分の種族
			SelfAllianceId				= 101,

			//! 相手の種族
			OpponentAllianceId			= 102,

			//! 全種族(Titan含む)
			AllAllianceIncludedTitans	= 999,
		}
	}
}
