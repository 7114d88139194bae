/*
 * Holds one player's rank-match record: stars, rank, rate, win and loss counts, and reward state,
 * with most values kept in GuardProperty wrappers behind private setters. Match handling calls
 * RecordResult for the tallies and point, AddStar to move stars and rank, and the Update methods
 * for rate, rank and ranking order. AddStar, UpdateRate and UpdateFinalRankOrder each save the
 * prior value in a Prev property first, so the old and new states can be compared. MaxRate and
 * SRankMaxRankingOrder change only while Rank equals RANK_ID_S.
 */
using System;
using Mana.Model.MasterData;

namespace Mana.Model.PlayerData
{
	public class UserRankMatchModel
	{
		private const uint RANK_ID_NONE = 0;
		private const uint RANK_ID_S = 101;
		private const int NUM_BONUS_STAR = 1; // 連勝ボーナスで加算される星の数

		/// <summary>
		/// Each backing field is a guard wrapper; the getters return it through implicit conversion
		/// to the plain value, and the setters write its Value.
		/// </summary>
		private GuardProperty.GuardUint _RankMatchId = new GuardProperty.GuardUint();
		private GuardProperty.GuardUint _StartNum = new GuardProperty.GuardUint();
		private GuardProperty.GuardUint _MaxStarNum = new GuardProperty.GuardUint();
		private GuardProperty.GuardUint _Rank = new GuardProperty.GuardUint();
		private GuardProperty.GuardUint _MaxRank = new GuardProperty.GuardUint();
		private GuardProperty.GuardUint _Rate = new GuardProperty.GuardUint();
		private GuardProperty.GuardUint _MaxRate = new GuardProperty.GuardUint();
		private GuardProperty.GuardUint _ContinuousWinNum = new GuardProperty.GuardUint();
		private GuardProperty.GuardUint _WinNum = new GuardProperty.GuardUint();
		private GuardProperty.GuardUint _LoseNum = new GuardProperty.GuardUint();
		private GuardProperty.GuardUint _Point = new GuardProperty.GuardUint();
		private GuardProperty.GuardInt _State = new GuardProperty.GuardInt();
		private GuardProperty.GuardUint _FinalRankOrder = new GuardProperty.GuardUint();
		private GuardProperty.GuardUint _SRankMaxRankingOrder = new GuardProperty.GuardUint();

		/// <summary>
		/// Stored as an int in State; only GOT_REWARD is tested here.
		/// </summary>
		public enum UserRankState
		{
			INIT = 0,
			NO_SEE_OPENING = 1,
			GOT_REWARD = 2,
		}

		public UserRankMatchModel()
		{
		}

		public UserRankMatchModel(uint id, uint rankMatchId, uint startNum, uint maxStarNum, uint rank, uint maxRank, uint rate, uint maxRate, uint continuousWinNum, uint winNum, uint loseNum, uint point, int state, uint finalRankOrder, uint sRankMaxRankingOrder, uint[] opponentUserIds)
		{
			ID = id;
			RankMatchId = rankMatchId;
			StartNum = startNum;
			MaxStarNum = maxStarNum;
			Rank = rank;
			MaxRank = maxRank;
			Rate = rate;
			MaxRate = maxRate;
			ContinuousWinNum = continuousWinNum;
			WinNum = winNum;
			LoseNum = loseNum;
			Point = point;
			State = state;
			FinalRankOrder = finalRankOrder;
			SRankMaxRankingOrder = sRankMaxRankingOrder;
			// A null opponent list becomes an empty array, so callers can iterate without a null
			// check.
			OpponentUserIds = opponentUserIds ?? new uint[0];
		}

		public uint ID { get; private set; }

		public uint RankMatchId
		{
			get { return _RankMatchId; }
			private set { _RankMatchId.Value = value; }
		}

		public uint StartNum
		{
			get { return _StartNum; }
			private set { _StartNum.Value = value; }
		}

		public uint MaxStarNum
		{
			get { return _MaxStarNum; }
			private set { _MaxStarNum.Value = value; }
		}

		public uint Rank
		{
			get { return _Rank; }
			private set { _Rank.Value = value; }
		}

		public uint MaxRank
		{
			get { return _MaxRank; }
			private set { _MaxRank.Value = value; }
		}

		public uint[] OpponentUserIds { get; private set; }

		public uint Rate
		{
			get { return _Rate; }
			private set { _Rate.Value = value; }
		}

		public uint MaxRate
		{
			get { return _MaxRate; }
			private set { _MaxRate.Value = value; }
		}

		public uint ContinuousWinNum
		{
			get { return _ContinuousWinNum; }
			private set { _ContinuousWinNum.Value = value; }
		}

		public uint WinNum
		{
			get { return _WinNum; }
			private set { _WinNum.Value = value; }
		}

		public uint LoseNum
		{
			get { return _LoseNum; }
			private set { _LoseNum.Value = value; }
		}

		public uint Point
		{
			get { return _Point; }
			private set { _Point.Value = value; }
		}

		public int State
		{
			get { return _State; }
			private set { _State.Value = value; }
		}

		/// <summary>
		/// The Prev* properties and HasBonus are not set by the constructor; they describe only the
		/// latest AddStar, UpdateRate or UpdateFinalRankOrder call.
		/// </summary>
		public uint PrevRankId { get; private set; }

		public uint PrevStarNum { get; private set; }

		public uint PrevRate { get; private set; }

		public bool HasBonus { get; private set; }

		public uint PrevRankOrder { get; private set; }

		public uint FinalRankOrder
		{
			get { return _FinalRankOrder; }
			private set { _FinalRankOrder.Value = value; }
		}

		public uint SRankMaxRankingOrder
		{
			get { return _SRankMaxRankingOrder; }
			private set { _SRankMaxRankingOrder.Value = value; }
		}

		public bool IsRankS
		{
			get { return RANK_ID_S == Rank; }
		}

		/// <summary>
		/// Counts the match once as a win or a loss, and overwrites Point with the given value
		/// rather than adding to it.
		/// </summary>
		public void RecordResult(bool isWon, uint point)
		{
			if (isWon)
			{
				WinNum++;
			}
			else
			{
				LoseNum++;
			}

			Point = point;
		}

		/// <summary>
		/// 大会の星を変更します. addNum+連勝報酬
		/// </summary>
		/// <param name="addNum">加算する星の数</param>
		/// <param name="curRankModel">現在のランクのモデル</param>
		/// <param name="prevRankModel">前のプレを取得するためにランクが下がる時だけ利用</param>
		/// <param name="permitBonus">false: 連勝ボーナスを与えない</param>
		public void AddStar(int addNum, RankModel curRankModel, RankModel prevRankModel = null, bool permitBonus = true)
		{
			// A zero addNum counts as a loss: no bonus is given and the streak resets.
			var isWin = 0 < addNum;

			// 前の状態を保存
			this.PrevRankId = 0;
			this.PrevStarNum = this.StartNum;
			int prevTotalStarNum = (int)this.StartNum;

			// currentにbonusを付与
			this.HasBonus = permitBonus && 0 < this.ContinuousWinNum && isWin;
			int bonusNum = this.HasBonus ? NUM_BONUS_STAR : 0;

			// E.g. 2 stars, a streak of 1 and addNum 1 give 2+1+1 = 4.
			int totalStarNum = prevTotalStarNum + addNum + bonusNum;

			// マイナス計算
			if (totalStarNum < 0)
			{
				// Falling below zero drops one rank when a previous rank exists, landing at one
				// below that rank's StarBaseNum, so prevRankModel must be supplied in that case.
				// At the bottom rank the stars stop at 0.
				if (curRankModel.PreviousRankId != 0)
				{
					// 前のランクのモデル
					this.PrevRankId = curRankModel.ID;
					this.Rank = curRankModel.PreviousRankId;
					this.StartNum = (uint)(prevRankModel.StarBaseNum - 1);
				}
				else
				{
					this.StartNum = 0;
				}
			}
			// Sランクならばオーバーするまでは上限がない
			else if (this.Rank == RANK_ID_S)
			{
				// Rank S has no upper limit; PrevRankId is set to the current ID, so it records no
				// change of rank.
				this.StartNum = (uint)totalStarNum;
				this.PrevRankId = curRankModel.ID;
				this.Rank = curRankModel.ID;
				// MaxRank keeps the smaller of the stored and the current rank ID.
				this.MaxRank = Math.Min(this.MaxRank, this.Rank);
			}
			// ランクアップの判定
			else if (totalStarNum > curRankModel.StarBaseNum)
			{
				// Only a total strictly above StarBaseNum ranks up, carrying the excess: with base
				// 3, a total of 4 moves to NextRankId with 1 star, while a total of exactly 3
				// stays.
				this.StartNum = (uint)(totalStarNum - curRankModel.StarBaseNum);
				this.PrevRankId = curRankModel.ID;
				this.Rank = curRankModel.NextRankId;
				this.MaxRank = Math.Min(this.MaxRank, this.Rank);
			}
			// そのままの星
			else
			{
				this.StartNum = (uint)totalStarNum;
			}

			// 連勝記録を保存
			this.ContinuousWinNum = isWin ? this.ContinuousWinNum + 1 : 0;
		}

		/// <summary>
		/// レートを更新します.
		/// </summary>
		/// <param name="newValue">newValue</param>
		public void UpdateRate(uint newValue)
		{
			// MaxRate follows the rate only while in rank S.
			this.PrevRate = this.Rate;
			this.Rate = newValue;

			if (this.Rank == RANK_ID_S)
			{
				this.MaxRate = Math.Max(this.MaxRate, this.Rate);
			}
		}

		public void UpdateRank(uint newValue)
		{
			this.Rank = newValue;
		}

		public void UpdateMaxRank(uint newValue)
		{
			this.MaxRank = newValue;
		}

		public void UpdateFinalRankOrder(uint newValue)
		{
			PrevRankOrder = FinalRankOrder;
			FinalRankOrder = newValue;

			if (Rank == RANK_ID_S)
			{
				// Zero means no S-rank order yet; after that, the smallest order seen is kept.
				if (SRankMaxRankingOrder == 0 || newValue < SRankMaxRankingOrder)
				{
					SRankMaxRankingOrder = newValue;
				}
			}
		}

		public void UpdateOpponentUserIds(uint[] opponentUserIds)
		{
			// Stored as given, without the constructor's null-to-empty replacement.
			OpponentUserIds = opponentUserIds;
		}

		public void ClaimReward()
		{
			this.State = (int)UserRankState.GOT_REWARD;
		}

		/// <summary>
		/// もう報酬を受け取ったか
		/// </summary>
		/// <returns>もう受け取っていたらtrue</returns>
		public bool HasGotReward()
		{
			return State == (int)UserRankState.GOT_REWARD;
		}

		/// <summary>
		/// Bランク帯以下(Aランク未満)かどうか.
		/// </summary>
		/// <param name="rankModel">判定するランク</param>
		/// <returns>Bランク帯以下であればtrue</returns>
		public bool NeedPenalty(RankModel rankModel)
		{
			// True when the rank's ID is below Config.DRANK_ID.
			return rankModel.ID < Config.DRANK_ID;
		}

		/// <summary>
		/// ELOで算出されるレートのマッチングかどうかを判定
		/// </summary>
		/// <returns>ELO方式であればtrue</returns>
		public bool IsELORateRankMatch()
		{
			//8月のランクマッチIDの場合はELO方式ではない
			if (RankMatchId == Config.RankMatch.RANK_MATCH_ID_2017_08)
			{
				// The one match ID singled out in Config.RankMatch is the only false case; every
				// other ID is treated as Elo.
				return false;
			}

			return true;
		}

		/// <summary>
		/// 勝率を取得する
		/// </summary>
		/// <returns>勝率(%)</returns>
		public float GetWinningRate()
		{
			// Sums as uint; 3 wins and 1 loss give 75.0, and no matches give 0 instead of dividing
			// by zero.
			var totalNum = WinNum + LoseNum;
			if (totalNum == 0)
			{
				return 0.0f;
			}

			return (float)WinNum / (float)totalNum * 100.0f;
		}

		/// <summary>
		/// Manaレートを採用しているランクマッチかどうか
		/// </summary>
		/// <returns>採用していればtrue</returns>
		public bool IsManaRateRankMatch()
		{
			// Every match ID at or above the Config threshold counts as using the Mana rate.
			if (RankMatchId < Config.RankMatch.RANK_MATCH_ID_2017_11)
			{
				return false;
			}

			return true;
		}
	}
}
