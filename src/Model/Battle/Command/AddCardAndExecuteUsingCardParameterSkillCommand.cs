/*
 * Adds one card to each targeted user's hand and then fires a follow-up skill that reads that
 * card's parameters. _Execute reads the card type, two tribe ids and a skill id from the sub-skill
 * arguments, and looks up the tribe models through a static, lazily created repository that
 * SetCardTribeRepository can replace for every instance. It queues one AddCard command per
 * targeted user. Each command carries a callback that turns that command's result into a
 * SkillLogicCommand, so the skill can only be built once the card actually exists.
 */
using System.Linq;
using System.Collections.Generic;
using static Mana.Model.Config;
using Mana.Model.Card;
using Mana.Model.Battle.Command.FollowingSkillAdditionalInfo;
using Mana.Model.MasterData;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;
using Mana.Repository.MasterData;
using Mana.Model.Battle.BattleLog;

namespace Mana.Model.Battle.Command
{

	/// <summary>
	/// カードを1枚追加し、追加したカードのパラメータを使用するスキルを発動するコマンド
	/// </summary>
	public class AddCardAndExecuteUsingCardParameterSkillCommand : SubSkillLogicCommandBase
	{
		// サブスキルのargListインデックス
		const int _CARD_TYPE_INDEX = 0;   // ★カードの種類:0(全カード)
		const int _TRIBE1_INDEX = 1;      // 追加するカードの種族1
		const int _TRIBE2_INDEX = 2;      // 追加するカードの種族2
		const int _SKILL_ID = 3;          // 手札に加えられたときに対象とする使用条件設定スキル

		// 手札に加えるカード枚数 = 1枚固定
		const int _addCardNum = 1;

		// 指定した種族IDに該当するCardTribeModelを獲得するのに利用するリポジトリ
		static IMasterDataRepository<CardTribeModel> _cardTribeRepository;

		public AddCardAndExecuteUsingCardParameterSkillCommand (CommandBuildInfo commandBuildInfo) : base(commandBuildInfo, true)
		{
		}

		/// <summary>
		/// 指定した種族IDに該当するCardTribeModelを獲得するリポジトリを差し替えます
		/// </summary>
		/// <param name="repository">獲得を行うリポジトリ</param>
		public static void SetCardTribeRepository(IMasterDataRepository<CardTribeModel> repository)
		{
			_cardTribeRepository = repository;
		}

		/// <summary>
		/// Returns the shared repository and creates the default CardTribeRepository on the first
		/// call if none was set. Because the field is static, a repository passed to
		/// SetCardTribeRepository stays in use until it is replaced again.
		/// </summary>
		public static IMasterDataRepository<CardTribeModel> GetCardTribeRepository()
		{
			if (_cardTribeRepository == null) {
				_cardTribeRepository = CardTribeRepository.GetRepository();
			}

			return _cardTribeRepository;
		}

		/// <summary>
		/// Both tribe slots are looked up through this method, including an id of 0. _Execute only
		/// asserts that a model was found when the id is above 0.
		/// </summary>
		public static CardTribeModel CreateCardTribeModelById(uint cardTribeId)
		{
			return GetCardTribeRepository().CreateById(cardTribeId);
		}

		protected override LogicCommandResultInfo _Execute ()
		{
			CardType addCardType = (CardType)_subSkill.argList [_CARD_TYPE_INDEX];
			uint tribeId1 = (uint)_subSkill.argList [_TRIBE1_INDEX];
			uint tribeId2 = (uint)_subSkill.argList [_TRIBE2_INDEX];
			uint skillId = (uint)_subSkill.argList [_SKILL_ID];
			List<CardType> addCardTypeList = new List<CardType> ();
			// An argument of 0 means no type filter, so every CardType value is passed on and the
			// added card may be of any type.
			if ((int)addCardType == 0) {
				foreach (CardType cardType in System.Enum.GetValues(typeof(CardType))) {
					addCardTypeList.Add(cardType);
				}
			}
			else {
				MANA_ASSERT.Assert(
					System.Enum.IsDefined(typeof(CardType), addCardType),
					ErrorCode.INVALID_PARAMETERS,
					"Not implemented CardType:" + addCardType.ToString());
				addCardTypeList.Add(addCardType);
			}
			CardTribeModel cardTribeModel1 = CreateCardTribeModelById(tribeId1);
			// A tribe id of 0 marks an unused slot, so a missing model is only reported for ids
			// above 0. The possibly null model is still passed to the build info.
			if (tribeId1 > 0 && cardTribeModel1 == null) {
				MANA_ASSERT.IsNotNull(cardTribeModel1,"存在しない種族IDが指定されています: ID = " + tribeId1);
			}
			CardTribeModel cardTribeModel2 = CreateCardTribeModelById(tribeId2);
			if (tribeId2 > 0 && cardTribeModel2 == null) {
				MANA_ASSERT.IsNotNull(cardTribeModel2,"存在しない種族IDが指定されています: ID = " + tribeId2);
			}
			Queue<ILogicCommand> nextQueue = new Queue<ILogicCommand>();

			// ターゲットユーザーリストからターゲットユーザーを指定しているときは1要素
			BattleTargetInfoIterator targetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
			// Each targeted user gets its own AddCard command and its own callback. The follow-up
			// skill is built only after that command has run.
			targetInfoIterator.ForEachBattleUser(_subSkillTargetInfo, (battleUser) => {
				// 手札加算コマンド生成時引数作成
				AddCardCommandBuildInfo addCardCommandBuildInfo = new AddCardCommandBuildInfo(_commandSource,
				                                  _battleInfo,
				                                  new BattleTargetInfo (_subSkillTargetInfo.ActionUserId, battleUser.UserId), // 対象は ターゲットユーザー
				                                  _battleLogData,
				                                  addCardTypeList,
				                                  cardTribeModel1,
				                                  cardTribeModel2,
				                                  null,
				                                  0,
				                                  // ★コマンド実行後に加わる内容の作成
				                                  (resultInfo) => {
					// ★追加したカード実体の取得 (AddCardCommand実行後になるので、まだ取得できない場合もある)
					CardInfo addCardInfo = ((AddCardCommandResultData)(resultInfo.LogicResultDataQueue.FirstOrDefault ())).AddCardInfo;
					// 取得できないときは使用スキルの発動はない
					if (addCardInfo == null) {
						// Returning null queues no skill command, so the skill is skipped when the
						// add produced no card.
						return null;
					}
					// The skill targets this command's _battleTargetInfo rather than the per-user
					// target. The added card is wrapped so that skillId can read that card's
					// parameters.
					SkillCommandBuildInfo skillCommandBuildInfo = new SkillCommandBuildInfo(_commandSource,
					               _battleInfo,
					               _battleTargetInfo,
					               skillId,
					               0,
					               new UsingCardParameterSkillAdditionalInfo(addCardInfo),
					               null);
					return new SkillLogicCommand(skillCommandBuildInfo);
				});
				nextQueue.Enqueue(LogicCommandFactory.Build(addCardCommandBuildInfo));
			});

			// The reported value is the fixed _addCardNum of 1, however many users were targeted.
			SubSkillLogicResultData resultData = new SubSkillLogicResultData(
				_commandSource,
				_battleInfo,
				_subSkill,
				new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType, _addCardNum),
				null,
				0,
				_battleLogData);


			return new LogicCommandResultInfo(resultData, nextQueue, false);
		}

	}

}
