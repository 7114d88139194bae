/*
 * A sub-skill that takes one number from the card attached as follow-up info and applies it
 * through LogicCommandUtilDoAction. argList[1] chooses power, life or cost as the number.
 * argList[0], [2] and [3] configure the helper's action, operate type and operate value. All
 * argument reading and value selection happen in the constructor. _Execute and _AddBattleLogTarget
 * only pass this sub-skill's target info to the helper, so construction must succeed before either
 * runs.
 */
using Mana.Model.Battle.Command.FollowingSkillAdditionalInfo;
using Mana.Model.Battle.Command.Util;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// <para>追加スキルとして配置したカードの指定パラメータ値をtargetValueとして使用するスキルコマンド</para>
    /// <para>"指定ステータス値上げ/下げ" などのスキルを実装することが可能。</para>
    /// </summary>
    public class UsingCardParameterSkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// The values follow on implicitly, so Power=1, Life=2 and Cost=3. These are the numbers
        /// expected in argList[1].
        /// </summary>
        public enum cardParameterType : int
        {
            Power = 1,
            Life,
            Cost,
        }
        /// <summary>
        /// Positions of each argument within _subSkill.argList.
        /// </summary>
        private enum _argListIndexMap : int
        {
            DoActionType = 0,
            CardParameterType,
            OperateType,
            OperateValue,
        }

        /// <summary>
        /// Fixed at construction from the follow-up card. It stays 0 if the parameter type is not
        /// recognised.
        /// </summary>
        private int _targetValue;

        /// <summary>
        /// 子スキルの処理を行うクラスのインスタンスを保持
        /// </summary>
        private LogicCommandUtilDoAction _logicCommandUtilDoAction;

        public UsingCardParameterSkillCommand(CommandBuildInfo commandBuildInfo) : base((SubSkillCommandBuildInfo)commandBuildInfo, true)
        {
            MANA_ASSERT.Assert(commandBuildInfo is SubSkillCommandBuildInfo, Config.ErrorCode.INVALID_PARAMETERS,
                "入力されたBuildInfoが{0}クラスではありません。", nameof(SubSkillCommandBuildInfo));
            // スキルコマンド中で使用する時のみ、カードの追加情報をセットした状態になるので、
            // それ以外の状況でコマンド作成してしまった時に、参照しようとしてnullになってしまう、という事態を防ぐために
            // ここでも参照できないことを確認しておく。
            UsingCardParameterSkillAdditionalInfo followingSkillAdditionalInfo =
            ((SubSkillCommandBuildInfo)commandBuildInfo).FollowingSkillAdditionalInfo as UsingCardParameterSkillAdditionalInfo;
            // The follow-up info is present only when the command is built from inside a skill
            // command, so building it anywhere else fails here.
            MANA_ASSERT.Assert(followingSkillAdditionalInfo != null, Config.ErrorCode.INVALID_PARAMETERS,
                "入力されたFollowingSkillAditionalInfoが{0}クラスではありません。", nameof(UsingCardParameterSkillAdditionalInfo));

            // Enum.ToObject accepts any number. An undefined value such as 0 or 4 reaches the
            // default branch below and fails there.
            cardParameterType changeCardParameterType = (cardParameterType)System.Enum.ToObject(
                typeof(cardParameterType), _subSkill.argList[(int)_argListIndexMap.CardParameterType]);

            _logicCommandUtilDoAction = new LogicCommandUtilDoAction(_battleInfo, _commandSource
                                                                     , _subSkill, _battleLogData
                                                                     , _battleLogTargetList
                                                                     , _subSkill.argList[(int)_argListIndexMap.DoActionType]
                                                                     , _subSkill.argList[(int)_argListIndexMap.OperateType]
                                                                     , _subSkill.argList[(int)_argListIndexMap.OperateValue]
                                                                     );

            switch (changeCardParameterType)
            {
                case cardParameterType.Power:
                    // Example: a follow-up card with Power 3 and argList[1] = 1 sets _targetValue
                    // to 3, which DoAction then applies with the configured operation.
                    _targetValue = (int)followingSkillAdditionalInfo.Power;
                    break;
                case cardParameterType.Life:
                    _targetValue = (int)followingSkillAdditionalInfo.Life;
                    break;
                case cardParameterType.Cost:
                    _targetValue = (int)followingSkillAdditionalInfo.Cost;
                    break;
                default:
                    MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "想定しないCardParameterTypeが指定されています");
                    break;
            }
        }

        protected override LogicCommandResultInfo _Execute()
        {
            // The target value was fixed when the command was built. Changes to the card after
            // that are not picked up here.
            return _logicCommandUtilDoAction.DoAction(_subSkillTargetInfo, _targetValue, 0);
        }

        /// <summary>
        /// Lets the same helper that applies the action also record the battle-log targets, so both
        /// use this sub-skill's target info.
        /// </summary>
        protected override void _AddBattleLogTarget()
        {
            _logicCommandUtilDoAction.AddBattleLogTarget(_subSkillTargetInfo);
        }

    }
}
