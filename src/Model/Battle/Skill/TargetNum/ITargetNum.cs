using Mana.Model.Battle.ActionableConditionChecker;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Validator;

namespace Mana.Model.Battle.Skill.TargetNum
{
    /// <summary>
    /// プレイヤーが選択できる処理の具体的数値（目標として何体を選択するかなど）を示すインターフェース。
    /// </summary>
    public interface ITargetNum
    {
        /// <summary>
        /// スキルの実効可能かどうか
        /// </summary>
        ActionableCheckResult IsUsable(
            BattleInfo battleInfo,
            BattleUser user,
            BattleTargetInfo targetableInfo);

        /// <summary>
        /// ユーザが選択するカードの数を確定する前の値をバリデートチェックする。
        /// </summary>
        /// <param name="battleInfo"></param>
        /// <param name="checkTargetInfo"></param>
        /// <param name="targetableInfo"></param>
        /// <returns></returns>
        BattleValidationResult UserSelectTargetValidate(
            BattleInfo battleInfo,
            BattleTargetInfo checkTargetInfo,
            BattleTargetInfo targetableInfo);

        /// <summary>
        /// ターゲットの情報を更新する。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="battleInfo"></param>
        /// <param name="userTargetInfo"></param>
        /// <param name="targetableInfo"></param>
        BattleTargetInfo UpdateBattleTargetInfo(
            CommandSource source,
            BattleInfo battleInfo,
            BattleTargetInfo userTargetInfo,
            BattleTargetInfo targetableInfo);
    }
}
