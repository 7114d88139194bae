/*
 * Queues AddCard commands that add cards whose parameter passes a comparison against a fixed
 * value. The command reads a card type (0 means all types), a reference parameter, a compare value
 * and a compare mode, and packs the last three into one CompareReferenceCondition. It checks that
 * spells and awakenings are only compared by cost. It then draws one count for all targets and
 * caps it per user by library size. Every queued command shares the same type list and condition.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using static Mana.Model.Config;
using Mana.Model.Card;
using Mana.Model.Battle.Command;
using Mana.Model.Battle;
using Mana.MasterContext;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;


namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// 指定のカードタイプ、値を比較した結果、種族に該当するカードを手札に加えるスキルを発動するコマンド
	/// </summary>
	public class AddCardByComparingParameterSkillCommand : SubSkillLogicCommandBase
    {
        // サブスキルのargListインデックス
		const int _ADD_CARD_TYPE_INDEX = 0;   // 追加するカードの種類
		const int _ADD_CARD_REFERENCE_TYPE_INDEX = 1; // ★比較パラメータ
		const int _ADD_CARD_REFERENCE_COMPARE_VALUE = 2;       // ★比較値
        const int _ADD_CARD_REFERENCE_COMPARE_TYPE = 3;         // ★比較条件
        /// <summary>
        /// Min and max are both inclusive: the draw passes max + 1 as the exclusive upper bound, so
        /// min 2 and max 2 always gives 2.
        /// </summary>
        const int _ADD_CARD_MIN_NUM_INDEX = 4;    	// 追加する最小枚数
        const int _ADD_CARD_MAX_NUM_INDEX = 5;    	// 追加する最大枚数
        public AddCardByComparingParameterSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
			int addCardtypeValue = _subSkill.argList [_ADD_CARD_TYPE_INDEX];
			List<CardType> addCardTypeList = new List<CardType> ();
			// A type argument of 0 adds every CardType value, so Sorcery and Awakening are
			// included and the cost-only check below applies.
			if (addCardtypeValue == 0) {
				foreach (CardType cardType in System.Enum.GetValues(typeof(CardType))) {
					addCardTypeList.Add(cardType);
				}
			}
			else {
				MANA_ASSERT.Assert(
					System.Enum.IsDefined(typeof(CardType), (CardType)addCardtypeValue),
					ErrorCode.INVALID_PARAMETERS,
					"Not implemented CardType:" + addCardtypeValue.ToString());
				addCardTypeList.Add((CardType)addCardtypeValue);
			}
            // サブスキルの比較パラメータ
			int referenceTypeValue = _subSkill.argList [_ADD_CARD_REFERENCE_TYPE_INDEX];
			int compareValue = _subSkill.argList [_ADD_CARD_REFERENCE_COMPARE_VALUE];
            int compareType = _subSkill.argList[_ADD_CARD_REFERENCE_COMPARE_TYPE];

			// A single condition object holds the reference type, the compare value and the
			// compare mode, and it is passed unchanged to every queued command.
			CompareReferenceCondition compareReferenceCondition = new CompareReferenceCondition(
				referenceTypeValue,
				compareValue,
				compareType);

			// スペル、覚醒で かつ 比較タイプが cost 以外の場合エラー
			if (addCardTypeList.Contains (CardType.Sorcery) || addCardTypeList.Contains (CardType.Awakening)) {
				// When Sorcery or Awakening is in the type list, only a COST reference is accepted
				// and any other reference type trips the assert.
				bool isAssert = compareReferenceCondition.referenceType == CompareReferenceCondition.ReferenceType.COST;
				MANA_ASSERT.Assert (isAssert, ErrorCode.UNEXPECTED_VALUE, "カードタイプ：スペルまたは覚醒に対して、参照タイプ：Cost 以外 [{0}] で値を比較しようとしています。", compareReferenceCondition.referenceType.ToString ());
			}
			// 手札に加えるカード枚数   
			int addCardNum = _battleInfo.InternalRandom.Next(_subSkill.argList[_ADD_CARD_MIN_NUM_INDEX], _subSkill.argList[_ADD_CARD_MAX_NUM_INDEX] + 1);

			Queue<ILogicCommand> nextQueue = new Queue<ILogicCommand>();

			BattleTargetInfoIterator targetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
			targetInfoIterator.ForEachBattleUser(_subSkillTargetInfo, (battleUser) =>
			{
				// ターゲットユーザーのライブラリ存在数以内で加える
				int addCount = addCardNum < battleUser.CardInfoListInLibrary.Count ? addCardNum : battleUser.CardInfoListInLibrary.Count;
				// The library size caps the count. For example, a draw of 3 with 1 library card
				// queues a single command.
				for (int i = 0; i < addCount; ++i)
				{
					// ★手札加算コマンド生成時引数作成
					AddCardCommandBuildInfo addCardCommandBuildInfo = 
						new AddCardCommandBuildInfo(_commandSource,
	                              	_battleInfo,
		                            new BattleTargetInfo (_subSkillTargetInfo.ActionUserId, battleUser.UserId), // 対象は ターゲットユーザー
		                            _battleLogData,
		                            addCardTypeList,
		                            null,
		                            null,
		                            compareReferenceCondition,
		                            0,
		                            null);
					nextQueue.Enqueue(LogicCommandFactory.Build(addCardCommandBuildInfo));
				}
			});

			// The reported value is the drawn count, even where a user's cap lowered it.
			SubSkillLogicResultData resultData = new SubSkillLogicResultData(
				_commandSource,
				_battleInfo,
				_subSkill,
				new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType, addCardNum),
				null,
				0,
				_battleLogData);
				
			return new LogicCommandResultInfo(resultData, nextQueue, false);
		}
    }
}
