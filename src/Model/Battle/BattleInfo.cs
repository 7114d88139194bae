using System.Collections.Generic;
using Mana.Library;
using Mana.Model.Battle.MissionLog;

namespace Mana.Model.Battle
{
	/// <summary>
	/// 対戦情報. The state of one battle: the two users (self and opponent), whose turn it is,
	/// the turn count, the battle's random generator and the counters that number cards and
	/// command groups. Built empty and filled from a BattleInitParam.
	/// </summary>
	public class BattleInfo : IDeepCloneable<BattleInfo>
	{
		private uint _sequentialCommandGroupId;
		private Dictionary<uint, uint> _userIdToSequentialCardId = new Dictionary<uint, uint>();

		public BattleInfo()
		{
			BattleMissionLogModel = new BattleMissionLogModel();
			BattleUniqueId = string.Empty;
		}

		public BattleInitParam InitParam { get; private set; }

		/// <summary>
		/// The user on this device (user A of the init param).
		/// </summary>
		public BattleUser SelfUser { get; private set; }

		/// <summary>
		/// The other user, a CPU or a remote player (user B of the init param).
		/// </summary>
		public BattleUser OpponentUser { get; private set; }

		/// <summary>
		/// The side whose turn it is.
		/// </summary>
		public Side AttackingSide { get; private set; }

		public System.Random InternalRandom { get; private set; }

		/// <summary>
		/// Turns begun so far, counting both users' turns (the first turn is 1).
		/// </summary>
		public uint Turn { get; private set; }

		public BattleType Type
		{
			get { return InitParam == null ? BattleType.StoryBattle : InitParam.Type; }
		}

		public string BattleUniqueId { get; set; }

		public uint EventMatchId
		{
			get { return InitParam == null ? 0 : InitParam.EventMatchId; }
		}

		public bool IsVSMode { get; set; }

		public int SelfStartingWinNum { get { return InitParam == null ? 0 : InitParam.SelfWinNum; } }
		public int SelfStartingLoseNum { get { return InitParam == null ? 0 : InitParam.SelfLoseNum; } }
		public int OpponentStartingWinNum { get { return InitParam == null ? 0 : InitParam.OpponentWinNum; } }
		public int OpponentStartingLoseNum { get { return InitParam == null ? 0 : InitParam.OpponentLoseNum; } }

		public BattleMissionLogModel BattleMissionLogModel { get; private set; }

		/// <summary>
		/// A result forced from outside the rules (the debug menu sends the battle to its result);
		/// a forced win is read before a forced loss.
		/// </summary>
		public bool ForceWinResult { get; set; }
		public bool ForceLoseResult { get; set; }

		/// <summary>
		/// The battle is over once either guardian is dead, or a result is forced.
		/// </summary>
		public bool IsGameOver
		{
			get
			{
				if (ForceWinResult || ForceLoseResult)
				{
					return true;
				}
				return SelfUser != null && OpponentUser != null && (SelfUser.IsDead() || OpponentUser.IsDead());
			}
		}

		/// <summary>
		/// Takes the users, the first attacking side and the random generator from the init
		/// param. The mission log is kept when one is given (a battle restored from a cache).
		/// </summary>
		public void InitializeBattleDataByBattleInitParam(BattleInitParam battleInitParam, BattleMissionLogModel battleMissionLogModel = null)
		{
			InitParam = battleInitParam;
			SelfUser = battleInitParam.GetUserA();
			OpponentUser = battleInitParam.GetUserB();
			AttackingSide = battleInitParam.AttackingSide;
			InternalRandom = battleInitParam.InternalRandom;
			Turn = 0;
			_sequentialCommandGroupId = 0;
			_userIdToSequentialCardId = new Dictionary<uint, uint>();
			if (battleMissionLogModel != null)
			{
				BattleMissionLogModel = battleMissionLogModel;
			}
		}

		public BattleUser GetUserByUserId(uint userId)
		{
			if (SelfUser != null && SelfUser.UserId == userId)
			{
				return SelfUser;
			}
			if (OpponentUser != null && OpponentUser.UserId == userId)
			{
				return OpponentUser;
			}
			return null;
		}

		public BattleUser GetUser(bool isSelf)
		{
			return isSelf ? SelfUser : OpponentUser;
		}

		public bool IsSelfUser(uint userId)
		{
			return SelfUser != null && SelfUser.UserId == userId;
		}

		public bool IsSelfUser(BattleUser battleUser)
		{
			return battleUser != null && IsSelfUser(battleUser.UserId);
		}

		public bool IsSelfLifeModel(ILifeModel lifeModel)
		{
			if (lifeModel is BattleUser)
			{
				return IsSelfUser(((BattleUser)lifeModel).UserId);
			}
			if (lifeModel is Card.UserCard)
			{
				return IsSelfUser(((Card.UserCard)lifeModel).ControllerUserId);
			}
			return false;
		}

		public BattleUser GetOpponentBattleUserOf(uint userId)
		{
			return IsSelfUser(userId) ? OpponentUser : SelfUser;
		}

		public BattleUser GetOpponentBattleUserOf(BattleUser battleUser)
		{
			return GetOpponentBattleUserOf(battleUser.UserId);
		}

		public Side GetSideByUserId(uint userId)
		{
			var user = GetUserByUserId(userId);
			return user == null ? null : user.Side;
		}

		public BattleUser GetAttackingSideUser()
		{
			return GetUserByUserId(AttackingSide.UserId);
		}

		public BattleUser GetDefenderSideUser()
		{
			return GetOpponentBattleUserOf(AttackingSide.UserId);
		}

		public bool IsUserTurn(uint userId)
		{
			return AttackingSide != null && AttackingSide.UserId == userId;
		}

		public bool IsSelfTurn()
		{
			return AttackingSide != null && IsSelfUser(AttackingSide.UserId);
		}

		/// <summary>
		/// Begins the next turn, of the side now attacking: the turn count goes up and its main
		/// phase starts.
		/// </summary>
		public void StartNextTurn()
		{
			Turn++;
			AttackingSide.BattleStateMainStart();
		}

		/// <summary>
		/// Passes the turn to the other side (at a turn end): that side attacks from now on, and its
		/// main phase counts as ended until its turn starts, so the battle screen's main phase of
		/// the side that ended its turn is over.
		/// </summary>
		public void PassTurn()
		{
			AttackingSide = GetDefenderSideUser().Side;
			AttackingSide.BattleStateMainEnd();
		}

		/// <summary>
		/// A new id for a group of commands that play together (ids start at 1; 0 is no group).
		/// </summary>
		public uint GetSequentialCommandGroupID()
		{
			return ++_sequentialCommandGroupId;
		}

		/// <summary>
		/// A new id for a card that the user gets in battle: the first attacker's cards count up
		/// from Config.Card.SequentialID.FIRST_ATTACK_USER_START_ID, the other user's from
		/// LAST_ATTACK_USER_START_ID, so both devices of a battle number cards alike.
		/// </summary>
		public uint GetSequentialCardID(uint userId)
		{
			uint current;
			if (!_userIdToSequentialCardId.TryGetValue(userId, out current))
			{
				bool isFirstAttacker = InitParam != null && InitParam.AttackingSide.UserId == userId;
				current = isFirstAttacker
					? Config.Card.SequentialID.FIRST_ATTACK_USER_START_ID
					: Config.Card.SequentialID.LAST_ATTACK_USER_START_ID;
			}
			current++;
			_userIdToSequentialCardId[userId] = current;
			return current;
		}

		public BattleInfo ShallowClone()
		{
			return (BattleInfo)MemberwiseClone();
		}

		public BattleInfo DeepClone(CloneCache cloneCache)
		{
			return DeepClone(cloneCache, InternalRandom == null ? 0 : InternalRandom.Next());
		}

		/// <summary>
		/// A copy whose users, cards and sides are cloned, so that a dry run (the CPU's search)
		/// changes the copy only. The copy draws from a new generator seeded with randomSeed.
		/// </summary>
		public BattleInfo DeepClone(CloneCache cloneCache, int randomSeed)
		{
			var clone = cloneCache.GetCloneOrCache(this);
			clone.SelfUser = SelfUser == null ? null : SelfUser.DeepClone(cloneCache);
			clone.OpponentUser = OpponentUser == null ? null : OpponentUser.DeepClone(cloneCache);
			clone.AttackingSide = AttackingSide == null ? null : AttackingSide.DeepClone(cloneCache);
			clone.InternalRandom = new System.Random(randomSeed);
			clone._userIdToSequentialCardId = new Dictionary<uint, uint>(_userIdToSequentialCardId);
			clone.BattleMissionLogModel = BattleMissionLogModel.ShallowClone();
			return clone;
		}
	}
}
