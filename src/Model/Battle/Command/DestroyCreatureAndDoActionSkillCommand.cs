/*
 * Destroys exactly one targeted creature, marks the logged targets as dead, then reads one number
 * from the destroyed creature's card and passes it to a shared action helper. The helper acts on a
 * second target that is built separately. The constructor decodes the argument list once: the
 * parameter kind goes into a field, and the action, operator and operand go into
 * LogicCommandUtilDoAction. _AddBattleLogTarget and _Execute share _battleLogTargetList: the first
 * adds one UnitTarget per targeted creature, and the second drops terrain entries and marks the
 * rest Dead. When no creature card is found at the target, no action runs and an empty result is
 * returned.
 */
using static Mana.Model.Config;
namespace Mana.Model.Battle.Command
{
    using Mana.Model.Battle;
    using Mana.Model.Battle.BattleLog;
    using Mana.Model.Battle.BattleLog.Target;
    using Mana.Model.Battle.Command.Util;
    using Mana.Model.Battle.Skill;
    using Mana.Model.Battle.Skill.AdditionalSkillParameter;
    using Mana.Model.Card;

    /// <summary>
    /// 指定クリーチャーを破壊してアクションスキル実行コマンドクラス
    /// </summary>
    public class DestroyCreatureAndDoActionSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>指定されたスキルの内容</summary>
        private enum _ArgListIndexMap
        {
            /// <summary>
            /// Positions within _subSkill.argList. The enum values are the indexes read in the
            /// constructor and in _Execute, so renumbering them changes which argument each setting
            /// comes from.
            /// </summary>
            AffectTargetType = 0, // スキル効果範囲の指定ID
            DoActionType     = 1, // アクションの種類
            CardParameterType  = 2, // カードパラメーターの種類
            OperateType      = 3, // 演算子の種類
            OperateValue     = 4, // 演算して得られた値
        }

        /// <summary>
        /// カードパラメーターの種類
        /// </summary>
        public enum CardParameterType
        {
            /// <summary>
            /// These values match the raw argList entry that the constructor casts with
            /// Enum.ToObject, which does not check the range. Any other number reaches the default
            /// branch in _Execute.
            /// </summary>
            Power = 1, // パワー
            Life = 2, // ライフ
            Cost = 3, // コスト
            /// <summary>
            /// This is the only kind that gives the action two different numbers: power as value
            /// and life as subValue.
            /// </summary>
            AtkAndHp = 4, // パワー＋ライフ
        }

        /// <summary>ロジックコマンドユーティリティー</summary>
        private LogicCommandUtilDoAction _logicCommandUtilDoAction;

        // 追加パラメター
        /// <summary>破壊したクリーチャーのパラメーター種類</summary>
        private CardParameterType _cardParameterType;

        /// <summary> アクションの対象 </summary>
        private BattleTargetInfo _affectBattleTargetInfo;

        /// <summary>
        /// All configuration except the affect-target ID is read here, so argList must hold at
        /// least five entries (indexes 0 to 4).
        /// </summary>
        public DestroyCreatureAndDoActionSkillCommand(CommandBuildInfo commandBuildInfo)
            : base(commandBuildInfo, true)
        {
            // スキル効果に必要なパラメータ取得
            _cardParameterType = (CardParameterType)System.Enum.ToObject(typeof(CardParameterType), _subSkill.argList[(int)_ArgListIndexMap.CardParameterType]);

            // The helper is given this command's log data and log target list, plus the action
            // kind, operator and operand from indexes 1, 3 and 4. Index 2 is skipped because it
            // selects the card parameter.
            _logicCommandUtilDoAction = new LogicCommandUtilDoAction(_battleInfo, _commandSource, _subSkill, _battleLogData, _battleLogTargetList,
                _subSkill.argList[(int)_ArgListIndexMap.DoActionType],
                _subSkill.argList[(int)_ArgListIndexMap.OperateType],
                _subSkill.argList[(int)_ArgListIndexMap.OperateValue]);
        }

        /// <summary>コマンド実行</summary>
        protected override LogicCommandResultInfo _Execute()
        {
            // The parameter is read from a single card, so the target must name exactly one field
            // index. The check runs before anything is destroyed.
            MANA_ASSERT.Assert(_subSkillTargetInfo.GetTargetFieldIndexNum() == 1 , ErrorCode.INVALID_PARAMETERS,
                "指定された破壊対象が1体ではありません。");

            // 対象を殺す
            _logicCommandAPI.DestroyCreature(_subSkillTargetInfo);

            // 対象がランダムの場合は次のcommandでランダムが2回目以降にも動いて、係数の値情報が変わってしまう事への対策として
            // 地形を排除
            _battleLogTargetList.RemoveAll(
                target => target is TerrainTarget);

            // 死亡
            _battleLogTargetList.ForEach(
                target => target.UpdateResult(ValueType.None, 0, ResultType.Dead));

            // 殺した対象から破壊したクリーチャーのパラメーター（CardParameterType）取得
            BattleTargetInfoIterator battleTargetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
            // Both locals are written inside the lambda below. Once a card is found, the flag
            // makes the remaining field indexes skip their lookups, so the first match wins.
            bool hasDestroyCreature = false;
            UserCard destroyTargetUserCard = null;

            // This runs after the destroy call and looks up each targeted field index for a
            // creature card. The card found here supplies the numbers passed to the action.
            battleTargetInfoIterator.ForEachFieldIndex(_subSkillTargetInfo, (userId, fieldIndex) =>
            {
                if (!hasDestroyCreature)
                {
                    // カードがいない＝破壊されていない
                    BattleUser battleUser = _battleInfo.GetUserByUserId(userId);
                    destroyTargetUserCard = battleUser.GetCreatureUserCardByFieldIndex(fieldIndex); // クリーチャー

                    // A null card leaves the flag false, so the search moves on to the next field
                    // index.
                    if (destroyTargetUserCard != null)
                    {
                        hasDestroyCreature = true;
                    }
                }
            });

            // クリーチャーを破壊したときだけ処理
            if (hasDestroyCreature && destroyTargetUserCard != null)
            {
                // アクションの対象取得
                SkillTarget affectBattleTarget = SkillTargetFactory.Build(_subSkill.argList[(int)_ArgListIndexMap.AffectTargetType]);

                // When the command source has no card, the literal 9999u is passed in place of the
                // source card's field index.
                if (_commandSource.userCard != null)
                {
                    _affectBattleTargetInfo = affectBattleTarget.GetBattleTargetInfo(
                        _battleInfo, _commandSource.userId, _commandSource.userCard.FieldIndex);
                }
                else
                {
                    _affectBattleTargetInfo = affectBattleTarget.GetBattleTargetInfo(
                        _battleInfo, _commandSource.userId, 9999u );
                }
                // The affect target is registered with the helper's log before DoAction runs
                // against it.
                _logicCommandUtilDoAction.AddBattleLogTarget(_affectBattleTargetInfo);

                // Example: a creature with power 3 and life 5 gives (value, subValue) of (3, 3)
                // for Power, (5, 5) for Life and (3, 5) for AtkAndHp.
                int value = 0; // 初期値
                int subValue = 0;
                switch (_cardParameterType)
                {
                    case CardParameterType.Power:
                        value = (int)destroyTargetUserCard.GetCurrentPower();
                        subValue = value;
                        break;
                    case CardParameterType.Life:
                        value = (int)destroyTargetUserCard.GetCurrentLife();
                        subValue = value;
                        break;
                    case CardParameterType.Cost:
                        value = (int)destroyTargetUserCard.CardInfo.Cost;
                        subValue = value;
                        break;
                    case CardParameterType.AtkAndHp:
                        value = (int)destroyTargetUserCard.GetCurrentPower();
                        subValue = (int)destroyTargetUserCard.GetCurrentLife();
                        break;
                    default:
                        MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "想定しないCardParameterTypeが指定されています");
                        break;
                }

                // アクションの実行
                LogicCommandResultInfo logicCommandResultInfo = _logicCommandUtilDoAction.DoAction(_affectBattleTargetInfo, value, subValue);

                // The result reports the destroyed target and the affect target as two
                // TargetValueSet entries with zero amounts. It forwards the child command queue
                // produced by DoAction.
                return new LogicCommandResultInfo(
                    new SubSkillLogicResultData(_commandSource, _battleInfo, _subSkill, new TargetValueSet(
                        _subSkillTargetInfo, _subSkill.skillType, 0, 0, 0, false, false), new TargetValueSet(_affectBattleTargetInfo, SkillType.Undef, 0, 0, 0, false, false), 0, _battleLogData),
                    logicCommandResultInfo.ChildLogicCommandQueue, false);
            }
            else
            {
                // No card was found to read, so no action runs and no child commands are returned.
                return new LogicCommandResultInfo(false);
            }
        }

        /// <summary>バトルログターゲットを追加</summary>
        protected override void _AddBattleLogTarget()
        {
            // ログには異常対象全てを対象として追加
            if (_battleLogData == null)
            {
                // Without log data, nothing is added to _battleLogTargetList.
                return;
            }

            BattleTargetInfoIterator battleTargetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
            battleTargetInfoIterator.ForEachCreatureUserCard(_subSkillTargetInfo, userCard =>
            {
                // The owner is Self when _battleInfo treats the creature's controller as the self
                // user, and Opponent otherwise.
                OwnerType ownerType = _battleInfo.IsSelfUser(userCard.ControllerUserId)
                    ? OwnerType.Self : OwnerType.Opponent;

                BattleLogTargetBase battleLogTarget = new UnitTarget(ownerType, userCard);
                _battleLogData.AddBattleLogTarget(battleLogTarget);
                _battleLogTargetList.Add(battleLogTarget);
            });
        }
    }
}
