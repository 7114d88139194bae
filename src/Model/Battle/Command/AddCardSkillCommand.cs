/*
 * Queues AddCard commands for cards of a given type and up to two tribes. The count is drawn
 * first. The type argument is then expanded, with 0 meaning every type, and each non-zero tribe id
 * must resolve to a tribe model. Every targeted user gets one command per card, and the count is
 * capped by that user's library size.
 */
using System;
using System.Collections.Generic;
using static Mana.Model.Config;
using Mana.Model.Card;
using Mana.Repository;
using Mana.Repository.MasterData;
using Mana.Model.Battle.Command;
using Mana.Model.Battle;
using Mana.MasterContext;
using Mana.Model.MasterData;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// 指定の種類、種族のカードを手札に加えるスキルを発動するコマンド
	/// </summary>
	public class AddCardSkillCommand : SubSkillLogicCommandBase
    {
        // サブスキルのargListインデックス
        const int _ADD_CARD_TYPE_INDEX = 0; 	// 追加するカードの種類
		const int _ADD_CARD_TRIBE_TYPE_INDEX1 = 1; // 追加するカードの種族1
		const int _ADD_CARD_TRIBE_TYPE_INDEX2 = 2; // 追加するカードの種族2
        /// <summary>
        /// Both bounds are inclusive. The draw passes max + 1 as the exclusive upper bound, so min
        /// 1 and max 2 gives 1 or 2.
        /// </summary>
        const int _ADD_MIN_NUM_INDEX = 3;    // 追加する最小枚数
        const int _ADD_MAX_NUM_INDEX = 4;    // 追加する最大枚数


        public AddCardSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
        {
        }


        protected override LogicCommandResultInfo _Execute()
        {
			// 手札に加えるカード枚数
			int addCardNum = _battleInfo.InternalRandom.Next(_subSkill.argList[_ADD_MIN_NUM_INDEX], 
                _subSkill.argList[_ADD_MAX_NUM_INDEX] + 1);
			int cardType = _subSkill.argList [_ADD_CARD_TYPE_INDEX];
			uint tribeId1 = (uint)_subSkill.argList [_ADD_CARD_TRIBE_TYPE_INDEX1];
			uint tribeId2 = (uint)_subSkill.argList [_ADD_CARD_TRIBE_TYPE_INDEX2];
			List<CardType> addCardTypeList = new List<CardType> ();
			// A value of 0 means no type filter. Any other value must be a defined CardType.
			if (cardType == 0) {
				foreach (CardType toAddCardType in System.Enum.GetValues(typeof(CardType))) {
					addCardTypeList.Add(toAddCardType);
				}
			}
			else {
				MANA_ASSERT.Assert(
					System.Enum.IsDefined(typeof(CardType), (CardType)cardType),
					ErrorCode.INVALID_PARAMETERS,
					"Not implemented CardType:" + cardType.ToString());
				addCardTypeList.Add((CardType)cardType);
			}
			// Each lookup builds its own CardTribeRepository over MasterContextMap.Default. The
			// replaceable static repository of AddCardAndExecuteUsingCardParameterSkillCommand is
			// not used here.
			CardTribeModel cardTribeModel1 = new CardTribeRepository(MasterContextMap.Default).CreateById(tribeId1);
			// Only ids above 0 are asserted. An id of 0 leaves the slot unused, and whatever the
			// lookup returned is passed on.
			if (tribeId1 > 0) {
				MANA_ASSERT.IsNotNull(cardTribeModel1,"存在しない種族IDが指定されています: ID = " + tribeId1);
			}
			CardTribeModel cardTribeModel2 = new CardTribeRepository(MasterContextMap.Default).CreateById(tribeId2);
			if (tribeId2 > 0) {
				MANA_ASSERT.IsNotNull(cardTribeModel2,"存在しない種族IDが指定されています: ID = " + tribeId2);
			}

			Queue<ILogicCommand> nextQueue = new Queue<ILogicCommand>();

			BattleTargetInfoIterator targetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
			targetInfoIterator.ForEachBattleUser(_subSkillTargetInfo, (battleUser) =>
			{
				// ターゲットユーザーのライブラリ存在数以内で加える
				int addCount = addCardNum < battleUser.CardInfoListInLibrary.Count ? addCardNum : battleUser.CardInfoListInLibrary.Count;
				// The count is capped at the library size, so a draw of 2 with an empty library
				// queues nothing for that user.
				for (int i = 0; i < addCount; ++i)
				{
					// ★手札加算コマンド生成時引数作成
					AddCardCommandBuildInfo addCardCommandBuildInfo = new AddCardCommandBuildInfo(_commandSource,
						_battleInfo,
						new BattleTargetInfo (_subSkillTargetInfo.ActionUserId, battleUser.UserId), // 対象は ターゲットユーザー
						_battleLogData,
						addCardTypeList,
						cardTribeModel1,
						cardTribeModel2,
						null,
						0,
						null);
					nextQueue.Enqueue(LogicCommandFactory.Build(addCardCommandBuildInfo));
				}
			});

			// The reported value is the drawn count, not the capped one.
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
