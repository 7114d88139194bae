/*
 * Queues AddCard commands that put cards of a given alliance into each targeted user's hand. Card
 * type is not filtered, since every CardType value is passed. One count is drawn at random for all
 * targets and then capped per user by that user's library size. Choosing the actual card is left
 * to the queued commands, which get the alliance id but no tribe or comparison filter.
 */
using System;
using System.Collections.Generic;
using Mana.Model.Card;
using Mana.Model.Battle.Command;
using Mana.Model.Battle;
using Mana.MasterContext;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;


namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// 指定した陣営のカードを手札に加えるスキルを発動するコマンド
	/// </summary>
	public class AddCardByAllianceIdSkillCommand : SubSkillLogicCommandBase
    {
        // サブスキルのargListインデックス
        const int _TARGET_ALLIANCE_ID_INDEX = 0;    // 対象の陣営ID
        /// <summary>
        /// Min and max are both inclusive. The draw passes max + 1 as the exclusive upper bound, so
        /// min 1 and max 3 gives 1, 2 or 3.
        /// </summary>
        const int _ADD_CARD_MIN_NUM_INDEX = 1;    	// 追加する最小枚数
        const int _ADD_CARD_MAX_NUM_INDEX = 2;    	// 追加する最大枚数

        public AddCardByAllianceIdSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
			// 対象の陣営ID
			uint targetAllianceId = (uint)_subSkill.argList [_TARGET_ALLIANCE_ID_INDEX];
			// 手札に加えるカードの種類   
			List<CardType> addCardTypeList = new List<CardType>();
			foreach (CardType cardType in System.Enum.GetValues(typeof(CardType)))
			{
				addCardTypeList.Add(cardType);
			}
			// 手札に加えるカード枚数   
			int addCardNum = _battleInfo.InternalRandom.Next(_subSkill.argList[_ADD_CARD_MIN_NUM_INDEX], _subSkill.argList[_ADD_CARD_MAX_NUM_INDEX] + 1);

			Queue<ILogicCommand> nextQueue = new Queue<ILogicCommand>();

			BattleTargetInfoIterator targetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
			targetInfoIterator.ForEachBattleUser(_subSkillTargetInfo, (battleUser) =>
			{
				// ターゲットユーザーのライブラリ存在数以内で加える
				int addCount = addCardNum < battleUser.CardInfoListInLibrary.Count ? addCardNum : battleUser.CardInfoListInLibrary.Count;
				// The cap uses the library size. Drawing 3 with 2 library cards queues 2 commands,
				// and an empty library queues none for that user.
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
	                              null,
	                              targetAllianceId,
	                              null);
					// Every queued command shares the same type list and alliance id. Tribe and
					// comparison slots are null.
					nextQueue.Enqueue(LogicCommandFactory.Build(addCardCommandBuildInfo));
				}
			});

			// The reported value is the drawn count, not the per-user capped count.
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
