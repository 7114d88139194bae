/*
 * Base for single presentation steps. Execute first merges the step's battle log and queues it on
 * the log controller. It then drives the subclass's ViewExecute one step per frame and abandons it
 * once the summed frame time reaches the cap. The constructor captures the command source, log
 * data and a ViewCommandAPI for subclasses to use.
 */
using Mana.GameComponent.Battle.Command.EffectLogic;
using Mana.Model.Battle;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Command;
using static Mana.Model.Config;
using System.Collections;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command
{
    /// <summary>
    /// 全ての演出のベースクラス
    /// Executeで演出とログを実行する
    /// </summary>
    public abstract class ViewCommandBase : IViewCommand
    {
        // 大幅に超えているのはバグなので、強制的に先に進める
        private const float _MAX_ANIMATION_DURATION = 15.0f;

        protected string _commandName;
        protected ViewCommandSource _commandSource;
        protected BattleUI _battleUI;
        protected ViewCommandAPI _viewCommandAPI;
        protected BattleLogData _battleLogData;

        public ViewCommandBase(LogicResultDataBase resultData, BattleUI battleUI)
        {
            _commandName = this.GetType().ToString();
            _commandSource = resultData.commandSource;
            _battleLogData = resultData.battleLogData;
            _battleUI = battleUI;

            _viewCommandAPI = new ViewCommandAPI(_battleUI);
        }

        public virtual IEnumerator Execute()
        {
            if (_battleLogData != null)
            {
                _battleLogData.MergeLog();
                _battleUI.GetBattleLogController().EnqueueBattleLogData(_battleLogData);
            }

            float elapsedTime = 0f;
            var viewExecuteCoroutine = ViewExecute();
            // Whatever ViewExecute yields is discarded and each step takes exactly one frame, so a
            // yielded wait object does not pause anything. Waiting must be done by yielding
            // repeatedly.
            while (viewExecuteCoroutine.MoveNext())
            {
                // Time is added only after a step has run. At 60 frames per second the 15-second
                // cap is hit after about 900 steps; the assertion then fires and the command ends
                // unfinished.
                if (elapsedTime >= _MAX_ANIMATION_DURATION)
                {
                    MANA_ASSERT.Fail(ErrorCode.INFINITE_LOOP, $"{_MAX_ANIMATION_DURATION}秒が経過してもViewCommandが終了しませんでした。\n強制的にアニメーションを終了します。\n終了しなかったViewCommand:{ToString()}");
                    yield break;
                }
                elapsedTime += Time.deltaTime;
                yield return 0;
            }
        }

        /// <summary>
        /// ViewCommandクラスの中で任意の演出に複雑度を下げられるようにする
        /// 呼ばれる様を追っかけて容易に実装できるようにするための切り出し
        /// </summary>
        public virtual IEnumerator ViewExecute()
        {
            yield break;
        }
    }
}
