/*
 * Turns each creature targeted by the sub-skill into a random creature card drawn from the
 * repository's randomized-skill pool, filtered by three sub-skill arguments: a cost offset from
 * the target's current cost, a rarity rule and an alliance rule. The constructor splits the pool
 * once into golden and non-golden lists, and the target's golden flag decides which list is
 * searched. A target with no matching card is skipped. _Execute does not change cards itself: it
 * returns the result data together with a queue of change-creature child commands that share one
 * group ID, and those commands do the change when they run.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.BattleLog.Target;
using Mana.Model.Card;
using Mana.Model.Card.Ability;
using Mana.Repository;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// 対象をランダムに変化させるスキルのコマンドです.
	/// </summary>
    public class ChangeCreatureRandomlySkillCommand : SubSkillLogicCommandBase
    {
		private static readonly int _MANA_COST_DIFF_INDEX = 0;
		private static readonly int _RARITY_TYPE_INDEX = 1;
		private static readonly int _ALLIANCE_TYPE_INDEX = 2;
		/// <summary>
		/// Putting this value in the cost-offset slot switches the cost filter off, so cards of
		/// every cost stay candidates.
		/// </summary>
		private static readonly int _IGNORE_MANA_COST_DIFF_VALUE = 9999;
		
        private ICardInfoRepository _cardInfoRepository;
		private IEnumerable<CardInfo> _candidateNormalCardInfoList;
		private IEnumerable<CardInfo> _candidateGoldenCardInfoList;
		
        public ChangeCreatureRandomlySkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            _cardInfoRepository = CardInfoRepository.GetRepository();
			IEnumerable<CardInfo> allCardInfoList = _cardInfoRepository.CreateForRandomizedSkillAll()
															  .Where(cardInfo => cardInfo.IsCreature());
			// Golden and non-golden candidates are kept apart so that a golden target only becomes
			// another golden card, and a normal target only becomes a normal card.
			_candidateNormalCardInfoList = allCardInfoList.Where(cardInfo => !cardInfo.IsGolden);
			_candidateGoldenCardInfoList = allCardInfoList.Where(cardInfo => cardInfo.IsGolden);
		}

		private enum RarityType
		{
			/// <summary>
			/// None has no case in _GetChangeTargetCardId, so a skill whose rarity argument is 0
			/// throws there.
			/// </summary>
			None,
			All,
			Same,
			Legendary,
		}
		
		private enum AllianceType
		{
			/// <summary>
			/// As with RarityType, None is not handled and throws when the target is looked up.
			/// </summary>
			None,
			All,
			Same,
		}

		protected override LogicCommandResultInfo _Execute()
		{
			var childQueue = new Queue<ILogicCommand>();

			var iter = new BattleTargetInfoIterator(_battleInfo);
			// The ID is taken once, outside the loop, so every change command queued for this
			// skill shares the same group.
			var groupId = _battleInfo.GetSequentialCommandGroupID();
			iter.ForEachCreatureUserCard(_subSkillTargetInfo, (userCard) =>
			{
				var changeTargetCardId = _GetChangeTargetCardId(userCard);
				// 0 is the value _GetChangeTargetCardId returns when no candidate matches, so that
				// target is left unchanged.
				if (changeTargetCardId != 0)
				{
					var changeCommandInfo = new ChangeCreatureCommandBuildInfo(
						_commandSource,
						_battleInfo,
						new BattleTargetInfo(
							_subSkillTargetInfo.ActionUserId,
							new TargetFieldArea(
								userCard.FieldIndex,
								userCard.CurrentSide.UserId)),
						groupId,
						_battleLogData,
						CardInfo.Create(changeTargetCardId));
					childQueue.Enqueue(LogicCommandFactory.Build(changeCommandInfo));
				}
			});
			var logicResultData = new SubSkillLogicResultData(_commandSource, _battleInfo, _subSkill, new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType), null, 0, _battleLogData);
			return new LogicCommandResultInfo(logicResultData, childQueue);
		}

		private IEnumerable<CardInfo> _GetCandidateCardInfoList()
		{
			return _cardInfoRepository.CreateForRandomizedSkillAll()
				                      .Where(cardInfo => cardInfo.IsCreature());
		}
		
		private uint _GetChangeTargetCardId(UserCard sourceUserCard)
		{
			var manaCostDiff = _subSkill.argList[_MANA_COST_DIFF_INDEX];
			var rarity = (RarityType)_subSkill.argList[_RARITY_TYPE_INDEX];
			var alliance = (AllianceType)_subSkill.argList[_ALLIANCE_TYPE_INDEX];
			var sourceCardInfo = sourceUserCard.CardInfo;

			// The target cost comes from the card's current cost, not its printed cost. For
			// example, a current cost of 3 with an offset of -1 searches for cost 2 cards. When
			// the offset is 9999 this value is computed but never compared.
			var targetManaCost = (int)(sourceUserCard.GetCost() + manaCostDiff);
			
			// A rarity of 0 means no rarity filter, which is what RarityType.All leaves in place.
			var targetRarity = (uint)0;
			switch (rarity)
			{
				case RarityType.All:
					// 何もしない
					break;
				case RarityType.Same:
					targetRarity = sourceCardInfo.Rarity;
					break;
				case RarityType.Legendary:
					targetRarity = Config.Card.Rarity.LEGENDARY;
					break;
				default:
					throw new System.Exception("レアリティのタイプが指定されていません");
			}
			
			// An alliance ID of 0 likewise means any alliance is accepted.
			var allianceId = (uint)0;
			switch (alliance)
			{
				case AllianceType.All:
					// 何もしない
					break;
				case AllianceType.Same:
					allianceId = sourceCardInfo.AllianceId;
					break;
				default:
					throw new System.Exception("勢力のタイプが指定されていません");
			}
			
			var candidateCardInfoList = sourceCardInfo.IsGolden ? _candidateGoldenCardInfoList : _candidateNormalCardInfoList;

			// A card is kept only if it passes all three filters, and each filter either matches
			// exactly or is switched off by its sentinel (9999 for cost, 0 for rarity and
			// alliance).
			var sortedCardInfoList = candidateCardInfoList.Where(cardInfo =>
			{
				if (manaCostDiff == _IGNORE_MANA_COST_DIFF_VALUE || cardInfo.Cost == targetManaCost)
				{
					if (targetRarity == 0 || cardInfo.Rarity == targetRarity)
					{
						if (allianceId == 0 || cardInfo.AllianceId == allianceId)
						{
							return true;
						}
					}
				}
				return false;
			});
			
			if (sortedCardInfoList.Count() == 0)
			{
				return 0;
			}

			// The drawn index selects from the filtered sequence with ElementAt, so the same
			// filter is enumerated again in the same order when the card is picked.
			var randomValue = _battleInfo.InternalRandom.Next(0, sortedCardInfoList.Count());
			return sortedCardInfoList.ElementAt(randomValue)
									 .ID;
		}
    }
}
