/*
 * Builds a pool of candidate cards from up to five card ids and queues random picks from it as
 * external cards for each targeted user. Ids of 0 are skipped. The number per user is a fixed
 * argument, not a random range. If no id is set the pool is empty and nothing is queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Model.Battle.Command.FollowingSkillAdditionalInfo;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// 指定カード群からランダムで α 枚を生成し、指定の手札としてライブラリに加えるスキルを発動するコマンド
	/// </summary>
	public class AddExCardByCardIdsSkillCommand : SubSkillLogicCommandBase
	{
		// サブスキルのargListインデックス
		const int _ADD_EX_CARD_NUM_INDEX = 0;  // 追加するカードの数
		const int _CARD_ID_INDEX_01 = 1;  // 追加するカードID01
		const int _CARD_ID_INDEX_02 = 2;  // 追加するカードID02
		const int _CARD_ID_INDEX_03 = 3;  // 追加するカードID03
		const int _CARD_ID_INDEX_04 = 4;  // 追加するカードID04
		const int _CARD_ID_INDEX_05 = 5;  // 追加するカードID05

		public AddExCardByCardIdsSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		protected override LogicCommandResultInfo _Execute()
		{
			// card Ids
			uint cardId01 = (uint)_subSkill.argList[_CARD_ID_INDEX_01];
			uint cardId02 = (uint)_subSkill.argList[_CARD_ID_INDEX_02];
			uint cardId03 = (uint)_subSkill.argList[_CARD_ID_INDEX_03];
			uint cardId04 = (uint)_subSkill.argList[_CARD_ID_INDEX_04];
			uint cardId05 = (uint)_subSkill.argList[_CARD_ID_INDEX_05];

			// 指定カードから候補となるカード情報リスト
			List<CardInfo> cardInfoList = new List<CardInfo>();
			// Zero ids are skipped, so the pool holds 0 to 5 entries. A repeated id appears twice
			// and is twice as likely to be picked.
			if (cardId01 > 0) {
				CardInfo cardInfo = CardInfo.Create (cardId01);
				cardInfoList.Add(cardInfo);
			}
			if (cardId02 > 0) {
				CardInfo cardInfo = CardInfo.Create (cardId02);
				cardInfoList.Add(cardInfo);
			}
			if (cardId03 > 0) {
				CardInfo cardInfo = CardInfo.Create (cardId03);
				cardInfoList.Add(cardInfo);
			}
			if (cardId04 > 0) {
				CardInfo cardInfo = CardInfo.Create (cardId04);
				cardInfoList.Add(cardInfo);
			}
			if (cardId05 > 0) {
				CardInfo cardInfo = CardInfo.Create (cardId05);
				cardInfoList.Add(cardInfo);
			}

			// The count is taken directly from the argument, and a value of 0 or less queues
			// nothing per user.
			int addExCardNum = _subSkill.argList[_ADD_EX_CARD_NUM_INDEX];

			Queue<ILogicCommand> nextQueue = new Queue<ILogicCommand>();
			// With every id at 0 no command is queued, yet addExCardNum is still reported.
			if (cardInfoList.Count > 0)
			{
				BattleTargetInfoIterator targetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
				targetInfoIterator.ForEachBattleUser(_subSkillTargetInfo, (battleUser) =>
					{
						BattleTargetInfo battleTargetInfo =
							new BattleTargetInfo (_subSkillTargetInfo.ActionUserId, battleUser.Side.UserId);

						// Each user gets addExCardNum independent picks with replacement. With 3
						// candidates, each index is 0 to 2.
						for (int i = 0; i < addExCardNum; ++i)
						{
							// ランダムで 手札とするカード情報 が指すIDのものを取得する
							int index = _battleInfo.InternalRandom.Next(0, cardInfoList.Count);

							AddExternalCardCommandBuildInfo addExternalCardCommandBuildInfo
			                   = new AddExternalCardCommandBuildInfo(
					                _commandSource,
					                _battleInfo,
					                battleTargetInfo, 
					                _battleLogData,
					                cardInfoList[index]
		                   );
		                   // The pooled CardInfo itself is passed, so repeated picks of one id
		                   // hand the same object to several commands.
		                   nextQueue.Enqueue(LogicCommandFactory.Build(addExternalCardCommandBuildInfo));

						}
					}
				);
			}

			SubSkillLogicResultData resultData = new SubSkillLogicResultData(
				_commandSource,
				_battleInfo,
				_subSkill,
				new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType, addExCardNum),
				null,
				0,
				_battleLogData);

			return new LogicCommandResultInfo(resultData, nextQueue, false);
		}


	}
}
