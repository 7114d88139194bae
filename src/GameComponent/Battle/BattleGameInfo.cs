/*
 * Scene-wide singleton that wraps one BattleInfo and exposes its battle state: attacking side,
 * turn, mode, init parameters and the self and opponent users. _Initialize creates an empty
 * BattleInfo, and InitializeBattleDataByBattleInitParam must fill it before the user and side
 * getters are used. IsInitialized turns true only after that call. The user lookups compare only
 * against the self user's id, so any other id counts as the opponent.
 */
using Mana.GameComponent.Common;
using Mana.Model.Battle;

namespace Mana.GameComponent.Battle
{
	public class BattleGameInfo : SceneSingleton<BattleGameInfo>
	{
		public Side AttackingSide
		{
			get
			{
				return _battleInfo.AttackingSide;
			}
		}

		public uint Turn
		{
			get
			{
				return _battleInfo.Turn;
			}
		}

		public bool IsVSMode
		{
			get
			{
				return _battleInfo.IsVSMode;
			}
		}
		
		public BattleInitParam InitParam
		{
			get
			{
				return _battleInfo.InitParam;
			}
		}

		public bool IsInitialized
		{
			get;
			private set;
		}
		
		private BattleInfo _battleInfo;

		protected override void _Initialize()
		{
			_battleInfo = new BattleInfo();
		}

        public BattleUser GetSelfUser()
        {
            return _battleInfo.SelfUser;
        }
        
        public BattleUser GetOpponentUser()
        {
			return _battleInfo.OpponentUser;
		}
		
		public Mana.Model.Battle.Side GetSideByUserId(uint userId)
		{
			return GetSideByUser(GetSelfUser().UserId == userId);
		}

		public Mana.Model.Battle.Side GetSideByUser(bool isSelf)
		{
			if (isSelf)
			{
				return GetSelfUser().Side;
			}
			else
			{
				return GetOpponentUser().Side;				
			}
		}

		/// <summary>
		/// Any id other than the self user's, including an unknown one, returns the opponent.
		/// </summary>
		public BattleUser GetUserByUserId(uint userId)
		{
			if (GetSelfUser().UserId == userId)
			{
				return GetSelfUser();
			}
			else
			{
				return GetOpponentUser();
			}
		}

		public BattleUser GetOpponentUserByUserId(uint userId)
		{
			if (GetSelfUser().UserId == userId)
			{
				return GetOpponentUser();
			}
			else
			{
				return GetSelfUser();
			}
		}

		public bool IsSelfUser(BattleUser battleUser)
		{
			return _battleInfo.IsSelfUser(battleUser);
		}

		public bool IsSelfUser(uint userId)
		{
			return _battleInfo.IsSelfUser(userId);
		}

		public bool IsSelfTurn()
		{
			return _battleInfo.IsSelfTurn();
		}

        public Side GetSelfSide()
        {
            return GetSelfUser().Side;
        }
        
        public Side GetOpponentSide()
        {
        	return GetOpponentUser().Side;
		}
        /// <summary>
        /// The flag is set only after the BattleInfo call returns, so an exception there leaves it
        /// false.
        /// </summary>
        public void InitializeBattleDataByBattleInitParam(BattleInitParam battleInitParam)
        {
			_battleInfo.InitializeBattleDataByBattleInitParam(battleInitParam);
			IsInitialized = true;
		}

		public BattleInfo GetBattleInfo()
		{
			return _battleInfo;
		}
	}
}
