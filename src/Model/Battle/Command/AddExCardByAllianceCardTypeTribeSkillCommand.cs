/*
 * Creates random cards from a pool filtered by alliance, card type and tribe, and queues them as
 * external cards for each targeted user. The alliance argument may be a literal id or one of the
 * SPECIAL_ALLIANCE_ID values. _GetTargetAllianceId resolves the self and opponent values to a
 * guardian's alliance, and _SatisfiesAllianceCondition interprets the wildcards. The pool is built
 * once from the randomized-skill card list. Every target then gets the same drawn number of
 * independent picks, and each pick is a fresh CardInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Model.Battle.Command.FollowingSkillAdditionalInfo;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;
using Mana.Repository;
using Mana.Repository.MasterData;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// 指定の陣営カードからランダムで α 枚を生成し、指定の手札としてライブラリに加えるスキルを発動するコマンド.
	/// </summary>
	public class AddExCardByAllianceCardTypeTribeSkillCommand : SubSkillLogicCommandBase
	{
		// サブスキルのargListインデックス
		const int _ALLIANCE_ID_INDEX = 0;    // ★陣営ID
		const int _CARD_TYPE_INDEX = 1;    // ★カードタイプ
		const int _TRIBE1_INDEX = 2;    // ★種族1
		const int _TRIBE2_INDEX = 3;    // ★種族2
		const int _CARD_NUM_MIN_INDEX = 4;    // 追加枚数の最小
		/// <summary>
		/// The draw passes max + 1 as the exclusive upper bound, so both bounds are inclusive.
		/// </summary>
		const int _CARD_NUM_MAX_INDEX = 5;    // 追加枚数の最大


		public AddExCardByAllianceCardTypeTribeSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		protected override LogicCommandResultInfo _Execute()
		{
			// 手札に加えるカード枚数
			int addCardNum = _battleInfo.InternalRandom.Next(_subSkill.argList[_CARD_NUM_MIN_INDEX], _subSkill.argList[_CARD_NUM_MAX_INDEX] + 1);

			// 指定した陣営ID
			uint argAllianceId = (uint)_subSkill.argList[_ALLIANCE_ID_INDEX];

			// The values 101 and 102 are resolved to a real alliance here. Every other value,
			// including the wildcards 0 and 999, passes through unchanged.
			uint targetAllianceId = _GetTargetAllianceId (argAllianceId);

			// 指定した種族
			uint tribeId1 = (uint)_subSkill.argList[_TRIBE1_INDEX];
			uint tribeId2 = (uint)_subSkill.argList[_TRIBE2_INDEX];

			// サブスキルの spellAwakeFlag を使用して、指定されたカードタイプのカードを取得できるようにします.
			var cardTypeManager = new LogicCommandUtilHandheldCardType (_battleInfo, _commandSource, _subSkill.argList[_CARD_TYPE_INDEX]);
			// The card-type argument is interpreted by LogicCommandUtilHandheldCardType, which
			// supplies the list used to filter the pool.
			List<CardType> cardTypeList = cardTypeManager.TargetCardTypeList;

			// 種族
			List<uint> tribeIdList = new List<uint>();
			// Tribe ids of 0 are dropped. With both at 0 the list is empty and every tribe passes.
			if (tribeId1 > 0) {
				tribeIdList.Add (tribeId1);
			}
			if (tribeId2 > 0) {
				tribeIdList.Add (tribeId2);
			}
				
			// 指定枚数の選別に使う、対象陣営を含むカードプールのカード情報リスト
			bool shouldIncludeTitans = targetAllianceId == (uint)SPECIAL_ALLIANCE_ID.ALL_ALLIANCE_INCLUDED_TITANS  // ★タイタン陣営を含めた全部の陣営が対象
				|| targetAllianceId == Config.ALLIANCE_TITANS_ID;
			// Titans cards are requested only for 999 or for the Titans alliance itself. For 0
			// they are also rejected by the alliance filter.
			List<CardInfo> cardInfoList = (new CardInfoRepository()).CreateForRandomizedSkillAll(shouldIncludeTitans)
			  .Where(cardInfo => _SatisfiesAllianceCondition(cardInfo.AllianceId, targetAllianceId)  // 対象陣営かどうか
				&& cardTypeList.Contains(cardInfo.CardType)  // 指定カードタイプ
			    && _SatisfiesTribeCondition(cardInfo.TribeId, tribeIdList))  // 指定種族
				.ToList();

			Queue<ILogicCommand> nextQueue = new Queue<ILogicCommand>();
			// An empty pool queues nothing, but the drawn count is still reported.
			if (cardInfoList.Count > 0)
			{
				BattleTargetInfoIterator targetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
				targetInfoIterator.ForEachBattleUser(_subSkillTargetInfo, (battleUser) =>
					{
						// Each user is addressed through the user id of its Side.
						BattleTargetInfo battleTargetInfo =
							new BattleTargetInfo (_subSkillTargetInfo.ActionUserId, battleUser.Side.UserId);

						for (int i = 0; i < addCardNum; ++i)
						{
							// ランダムで 手札とするカード情報 が指すIDのものを取得する
							int index = _battleInfo.InternalRandom.Next(0, cardInfoList.Count);
							// Picks are made with replacement. Each added card is built by
							// CardInfo.Create from the picked id rather than reusing the pooled
							// entry.
							uint cardInfoId = cardInfoList[index].ID;
							CardInfo cardInfo = CardInfo.Create(cardInfoId);

							// ★外部カード追加コマンド生成時引数作成
		                    AddExternalCardCommandBuildInfo addExternalCardCommandBuildInfo = new AddExternalCardCommandBuildInfo(_commandSource,
			                    _battleInfo,
			                    battleTargetInfo, 
			                    _battleLogData,
			                    cardInfo);
		                    nextQueue.Enqueue(LogicCommandFactory.Build(addExternalCardCommandBuildInfo));
	                   }
					}
				);
			}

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


		/// <summary>
		/// SELF and OPPONENT are resolved from the command source's user, not from each target, so
		/// every target draws from the same alliance. In both cases the guardian's alliance is
		/// used.
		/// </summary>
		uint _GetTargetAllianceId(uint allianceIdArg)
		{
			if (allianceIdArg == (uint)SPECIAL_ALLIANCE_ID.SELF_ALLIANCE_ID) {
				// 外部カード追加先ユーザー(自分)の守護獣の陣営IDを対象とする
				var targetUser = _battleInfo.GetUserByUserId (_commandSource.userId);
				return targetUser.GuardianModel.AllianceId;
			}
			if (allianceIdArg == (uint)SPECIAL_ALLIANCE_ID.OPPONENT_ALLIANCE_ID) {
				// 外部カード追加先ユーザー(対戦相手)の守護獣の陣営IDを対象とする
				var targetUser = _battleInfo.GetOpponentBattleUserOf (_commandSource.userId);
				return targetUser.GuardianModel.AllianceId;
			}
			return allianceIdArg;
		}

		/// <summary>
		/// A target of 999 accepts every card and 0 accepts every card outside the Titans alliance.
		/// Any other id needs an exact match, so a target of 3 accepts only alliance 3.
		/// </summary>
		bool _SatisfiesAllianceCondition(uint cardAllianceId, uint targetAllianceId)
		{
			if (targetAllianceId == (uint)SPECIAL_ALLIANCE_ID.ALL_ALLIANCE_INCLUDED_TITANS) {
				return true;
			}
			if (targetAllianceId == (uint)SPECIAL_ALLIANCE_ID.ALL_ALLIANCE_EXCLUDED_TITANS) {
				return cardAllianceId != Config.ALLIANCE_TITANS_ID;  // 「0:タイタン以外」は タイタン陣営のカードを除外
			}
			return cardAllianceId == targetAllianceId;
		}

		bool _SatisfiesTribeCondition(uint cardTribeId, List<uint> targetTribeIdList)
		{
			// An empty list means no tribe filter. Otherwise the card's tribe must equal one of
			// the listed ids.
			if (targetTribeIdList.Count == 0) {
				return true;
			}

			return targetTribeIdList.Any (tribeId => tribeId == cardTribeId);
		}

		/// <summary>
		/// Alliance argument values with special meaning. Any other value is taken as a literal
		/// alliance id.
		/// </summary>
		enum SPECIAL_ALLIANCE_ID : uint
		{
			ALL_ALLIANCE_EXCLUDED_TITANS = 0,  // タイタン陣営を除く全陣営
			SELF_ALLIANCE_ID = 101,  // 外部カード追加先ユーザー(自分)の守護獣の陣営
			OPPONENT_ALLIANCE_ID = 102,  // 外部カード追加先ユーザー(対戦相手)の陣営
			ALL_ALLIANCE_INCLUDED_TITANS = 999,  // タイタン陣営を含む全陣営
		}
	}
}
