/*
 * Creates random external cards whose referenced parameter is compared against the number of
 * terrains of a given element on the acting side, and queues them for each targeted user. The
 * terrain count becomes the compare value, so the set of eligible cards changes with the board.
 * Alliance matching and the card-type list come from shared utility classes. The pool is built
 * once and then picked from with replacement, a fixed number of times per target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Mana.Model.Config;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Model.Battle.Command.FollowingSkillAdditionalInfo;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;
using Mana.Repository;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// 指定の陣営カードのうち、自分の配置されている地形数値が指定の条件で比較した結果、一致するものから
	/// ランダムで α 枚を生成し、指定の手札としてライブラリに加えるスキルを発動するコマンド
	/// </summary>
	public class AddExCardByComparingTerrainNumWithParameterSkillCommand : SubSkillLogicCommandBase
	{
		// サブスキルのargListインデックス
		const int _TARGET_ELEMENT_TYPE_INDEX = 0;  // 指定の個性
		const int _REFERENCE_COMPARE_TYPE_INDEX = 1;  // 比較条件値
		const int _REFERENCE_TYPE_INDEX = 2;  // 比較するパラメータの種類
		const int _TARGET_ALLIANCE_ID_INDEX = 3;    // ★陣営ID
		const int _HANDHELD_CARD_TYPE_INDEX = 4;    // ★カードタイプ
		const int _ADD_EX_CARD_NUM_INDEX = 5;  // 追加するカードの数

		public AddExCardByComparingTerrainNumWithParameterSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		/// <summary>
		/// When set, this static repository replaces the default CardInfoRepository for every
		/// instance. When it is null, a new CardInfoRepository is created on each execution.
		/// </summary>
		public static ICardInfoRepository __CardInfoRepository { get; set; }

		protected override LogicCommandResultInfo _Execute()
		{
			// 配置されている地形数値を算出するのを利用
			var terrainNumCounter = new LogicCommandUtilTerrain (_battleInfo, _commandSource, _subSkill.argList[_TARGET_ELEMENT_TYPE_INDEX]);
			// The Self-side count of terrains of the element in argument 0 becomes the compare
			// value. With 4 such terrains, each card's referenced parameter is compared against 4
			// using the mode from argument 1.
			int terrainNum = terrainNumCounter.GetTargetElementTypeNum (Util.TargetFieldUserType.Self);

			// パラメータの比較をする条件
			CompareReferenceCondition compareReferenceCondition = new CompareReferenceCondition (_subSkill.argList [_REFERENCE_TYPE_INDEX], terrainNum, _subSkill.argList [_REFERENCE_COMPARE_TYPE_INDEX]);


			// サブスキルの spellAwakeFlag を使用して、指定されたカードタイプのカードを取得できるようにします.
			var cardTypeManager = new LogicCommandUtilHandheldCardType (_battleInfo, _commandSource, _subSkill.argList[_HANDHELD_CARD_TYPE_INDEX]);
			List<CardType> cardTypeList = cardTypeManager.TargetCardTypeList;

			// スペル、覚醒で かつ 比較タイプが cost 以外の場合エラー
			if (cardTypeList.Contains (CardType.Sorcery) || cardTypeList.Contains (CardType.Awakening)) {
				// When Sorcery or Awakening is in the type list, only a COST reference is
				// accepted, and any other reference type trips the assert.
				bool isAssert = compareReferenceCondition.referenceType == CompareReferenceCondition.ReferenceType.COST;
				MANA_ASSERT.Assert (isAssert, ErrorCode.UNEXPECTED_VALUE, "カードタイプ：スペルまたは覚醒に対して、参照タイプ：Cost 以外 [{0}] で値を比較しようとしています。", compareReferenceCondition.referenceType.ToString ());
			}

			// 陣営判定
			var allianceManager =
				new LogicCommandUtilAlliance(_battleInfo, _commandSource, (uint)_subSkill.argList[_TARGET_ALLIANCE_ID_INDEX]);
			// Titans inclusion and alliance matching both come from LogicCommandUtilAlliance,
			// built from argument 3.
			bool shouldIncludeTitans = allianceManager.ShouldIncludeTitans();

			// A fixed count from the argument rather than a random range. A value of 0 or less
			// queues nothing.
			int addExCardNum = _subSkill.argList[_ADD_EX_CARD_NUM_INDEX];

			// 指定枚数の選別に使う、対象陣営を含むカードプールのカード情報リスト
			List<CardInfo> cardInfoList = (__CardInfoRepository ?? new CardInfoRepository()).CreateForRandomizedSkillAll(shouldIncludeTitans)
				.Where(cardInfo => allianceManager.SatisfiesAllianceCondition(cardInfo.AllianceId) // 対象の陣営かどうか
					&& cardTypeList.Contains(cardInfo.CardType)  // 指定のカードタイプかどうか
					&& compareReferenceCondition.SatisfiesCondition(cardInfo))  // 指定された比較のパターン
				.ToList();

			Queue<ILogicCommand> nextQueue = new Queue<ILogicCommand>();
			// An empty pool queues nothing, while the count is still reported.
			if (cardInfoList.Count > 0)
			{
				BattleTargetInfoIterator targetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
				targetInfoIterator.ForEachBattleUser(_subSkillTargetInfo, (battleUser) =>
					{
						BattleTargetInfo battleTargetInfo =
							new BattleTargetInfo (_subSkillTargetInfo.ActionUserId, battleUser.Side.UserId);

						for (int i = 0; i < addExCardNum; ++i)
						{
							// ランダムで 手札とするカード情報 が指すIDのものを取得する
							int index = _battleInfo.InternalRandom.Next(0, cardInfoList.Count);

							// The pooled CardInfo is passed as is, so repeated picks share one
							// object.
							AddExternalCardCommandBuildInfo addExternalCardCommandBuildInfo
			                   = new AddExternalCardCommandBuildInfo(
					                _commandSource,
					                _battleInfo,
					                battleTargetInfo, 
					                _battleLogData,
					                cardInfoList[index]);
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
