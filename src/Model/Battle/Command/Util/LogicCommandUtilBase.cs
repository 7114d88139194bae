namespace Mana.Model.Battle.Command.Util
{
	/// <summary>
	/// LogicCommand用の基底Utilクラス。
	/// </summary>
	public class LogicCommandUtilBase
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="battleInfo">戦闘情報。</param>
		/// <param name="commandSource">コマンドのソース。</param>
		public LogicCommandUtilBase( BattleInfo battleInfo, CommandSource commandSource )
		{
			// Derived helpers read these two fields instead of taking them as method arguments.
			_battleInfo    = battleInfo;
			_commandSource = commandSource;
		}

		//! 戦闘情報
		protected BattleInfo _battleInfo;

		//! コマンドのソース。
		protected CommandSource _commandSource;
	}
}
