/*
 * Copies random cards from the targeted users' libraries into the acting user's hand. One count is
 * drawn from the inclusive min..max range. The libraries of all targets are pooled, and each copy
 * is an independent pick from that pool, queued as an AddExternalCard command.
 */
using System;
using System.Linq;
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
	/// 対象ユーザーの持つデッキからランダムにカードをコピーして手札に加えるスキルを発動するコマンド
	/// </summary>
	public class AddCopiedCardFromDeckSkillCommand : SubSkillLogicCommandBase
    {
        // サブスキルのargListインデックス
        const int _ADD_CARD_MIN_NUM_INDEX = 0;    // 追加する最小枚数
        const int _ADD_CARD_MAX_NUM_INDEX = 1;    // 追加する最大枚数
        public AddCopiedCardFromDeckSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
			// 手札に加えるカード枚数
			int addCardNumMin = _subSkill.argList [_ADD_CARD_MIN_NUM_INDEX];
			int addCardNumMax = _subSkill.argList [_ADD_CARD_MAX_NUM_INDEX];
			// The upper bound is max + 1 because Next excludes it, so min 1 and max 3 gives 1 to
			// 3.
			int addCardNum = _battleInfo.InternalRandom.Next(addCardNumMin, addCardNumMax + 1);

			Queue<ILogicCommand> nextQueue = new Queue<ILogicCommand>();

			// All targeted libraries go into one list, so with two targets a pick can come from
			// either library.
			List<CardInfo> cardInfoListInLibrary = new List<CardInfo> ();
			BattleTargetInfoIterator targetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
			targetInfoIterator.ForEachBattleUser(_subSkillTargetInfo, (battleUser) =>
			{
				// ターゲットユーザーのライブラリを取得する
				cardInfoListInLibrary.AddRange(battleUser.CardInfoListInLibrary);
			});

			// Every copy goes to the acting user, who is used as both actor and target whatever
			// libraries were read.
			BattleTargetInfo battleTargetInfo = new BattleTargetInfo (_subSkillTargetInfo.ActionUserId, _subSkillTargetInfo.ActionUserId);
			// ライブラリカード情報数が0より大きいとき
			if (cardInfoListInLibrary.Count > 0) {

				// ライブラリカード情報からランダムで指定枚数を加える
				for (int i = 0; i < addCardNum; ++i)
				{
					// Picks are made with replacement, so the same library card can be copied more
					// than once. With 5 pooled cards, each index is 0 to 4.
					int index = _battleInfo.InternalRandom.Next(0, cardInfoListInLibrary.Count);

					// ★外部カード追加コマンド生成時引数作成
					AddExternalCardCommandBuildInfo addExternalCardCommandBuildInfo = new AddExternalCardCommandBuildInfo(_commandSource,
						_battleInfo,
						battleTargetInfo, 
						_battleLogData,
						cardInfoListInLibrary[index]);
					nextQueue.Enqueue(LogicCommandFactory.Build(addExternalCardCommandBuildInfo));
				}
			}

			// The drawn count is reported even when the pool was empty and nothing was queued.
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
