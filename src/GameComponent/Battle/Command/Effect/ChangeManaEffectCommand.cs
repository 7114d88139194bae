/*
 * Animates a mana change for one user. It waits for any running mana animation to finish both
 * before and after its own, so consecutive changes play in order. It then refreshes the mana text,
 * the guardian power availability and the hand's playable highlights.
 */
using System.Collections;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class ChangeManaEffectCommand : ViewCommandBase
    {
        /// <summary> 最大マナ </summary>
        private int _maxMana;

        /// <summary> 変化差分 </summary>
        private int _deltaMana;

        /// <summary> 変化対象ユーザーのID </summary>
        private uint _userId;

        /// <summary> 変化前マナ </summary>
        private int _beforeMana;

        /// <summary> 変化後マナ </summary>
        private int _afterMana;

        public ChangeManaEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            var command = (ChangeManaResultInfo) resultData;

            // 値取得
            _maxMana = command.MaxMana;
            _beforeMana = command.BeforeMana;
            _afterMana = command.AfterMana;
            _deltaMana = command.DeltaMana;
            _userId = command.battleTargetInfo.GetSingleTargetUserId();
        }

        public override IEnumerator ViewExecute()
        {
            var manaController = _battleUI.GetManaController();
            // 消費後エフェクトが再生終了するまで待機
            while (manaController.CurrentState == Controller.ManaController.AnimationState.Playing)
            {
                yield return null;
            }

            // A delta of zero also takes the grant branch. Example: before 5, after 2 and delta -3
            // reach the use branch with 5, 2 and the maximum mana.
            if (0 <= _deltaMana)
            {
                // マナ加算時
                manaController.GrantManaAnimation(_userId, _afterMana);
            }
            else if (_deltaMana < 0)
            {
                // マナ消費後エフェクト表示開始
                manaController.UseManaAnimation(_userId, _beforeMana, _afterMana, _maxMana);
            }

            // Waits for the grant or use animation just started; both branches share this wait.
            while (manaController.CurrentState == Controller.ManaController.AnimationState.Playing)
            {
                yield return null;
            }

            // エフェクト再生終了後にテキストを更新することでアニメーションを見やすくしている
            _battleUI.GetManaController().UpdateManaTexts(_userId, _afterMana);

            // マナ操作を伴う変化系は常にチェックを行う
            _battleUI.GetGuardianPowerController().AvailabilityCheck(_userId);

            // Re-enables the hand's available-card highlight once all the mana updates above have
            // been applied.
            _battleUI.GetHandCardController().EnableAvailableFocusEffect();

            yield break;
        }
    }
}
