/*
 * Describes which deck cards the RemoveCardFromDeck command removes: a count, a card type, a
 * comparison made of a reference, an operator and a value, and whether duplicates are allowed.
 * Among these subclasses it is the only one that forwards groupId, parentBattleLogData and
 * followingFunc to the base together. Through followingFunc, a result of this command can produce
 * a next command.
 */
using System;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	public class RemoveCardFromDeckCommandBuildInfo : CommandBuildInfo
	{
		public RemoveCardFromDeckCommandBuildInfo(CommandSource commandSource, 
												  BattleInfo battleInfo, 
												  BattleTargetInfo battleTargetInfo, 
												  uint removeNum, 
												  CardType cardType, 
												  CompareReferenceCondition.ReferenceType compareReferenceType, 
												  CompareReferenceCondition.CompareType compareType, 
												  int compareValue, 
												  bool isAllowDuplicate,
												  uint groupId = 0,
												  BattleLogData parentBattleLogData = null, 
												  Func<LogicCommandResultInfo, ILogicCommand> followingFunc = null) 
			: base(commandSource, CommandType.RemoveCardFromDeck.ToString(), battleInfo, battleTargetInfo, groupId, parentBattleLogData, followingFunc)
		{
			// The count is a uint, so it cannot be negative.
			RemoveCardNum = removeNum;
			CardType = cardType;
			ReferenceType = compareReferenceType;
			CompareType = compareType;
			CompareValue = compareValue;
			IsAllowDuplicate = isAllowDuplicate;
		}

		public uint RemoveCardNum { get; protected set; }

		public CardType CardType { get; protected set; }

		public CompareReferenceCondition.ReferenceType ReferenceType { get; protected set; }

		public CompareReferenceCondition.CompareType CompareType { get; protected set; }

		public bool IsAllowDuplicate { get; protected set; }

		/// <summary>
		/// An int, so the comparison value may be negative.
		/// </summary>
		public int CompareValue { get; protected set; }
	}
}
