/*
 * Keeps a rolling window of recent battle log entries and hands it to the log container when that
 * container's click event fires. Initialize must run before any enqueue or show, because it
 * creates the queue and hooks the click event to ShowBattleLogContainer.
 */
using Mana.GameComponent.Battle.BattleLog;
using Mana.GameComponent.Battle.UI.ManaCost;
using Mana.Library.Animation;
using Mana.Model.Battle.BattleLog;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.GameComponent.Battle.Controller
{
    /// <summary>
    /// バトルログの管理
    /// </summary>
    public class BattleLogController : GameBehaviour
    {
        [SerializeField]
        private BattleLogContainer _battleLogContainer;

        [SerializeField]
        private AnimatorHandler _battleLogButtonAnimatorHandler;

        private Queue<BattleLogData> _battleLogDataQueue;
        private static readonly int MAX_QUEUE_COUNT = 20;
        /// <summary>
        /// Starts as true, so the first showing reports the log as changed. Each accepted enqueue
        /// sets it, and each showing clears it.
        /// </summary>
        private bool _hasChangedQueue = true;
        
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            _battleLogDataQueue = new Queue<BattleLogData>();

            _battleLogContainer.Initialize();
            _battleLogContainer.onBattleLogClicked += ShowBattleLogContainer;
        }

        /// <summary>
        /// バトルログボタンを表示する
        /// </summary>
        public void ShowBattleLogButton()
        {
            _battleLogButtonAnimatorHandler.Play("Show", isCheckAnimationFinished: false);
        }
               
        public void ShowBattleLogButtonWithoutAnimation()
        {
            _battleLogButtonAnimatorHandler.CachedGameObject.SetActive(true);
        }

        /// <summary>
        /// バトルログを表示する
        /// </summary>
        public void ShowBattleLogContainer()
        {
            // isOpenBottomLog is true only when nothing has been enqueued since the previous
            // showing.
            var isOpenBottomLog = !_hasChangedQueue;
            _battleLogContainer.Show(_battleLogDataQueue, isOpenBottomLog);
            _hasChangedQueue = false;
        }

        /// <summary>
        /// バトルログボタンを隠す
        /// </summary>
        public void HideAll()
        {
            _battleLogButtonAnimatorHandler.CachedGameObject.SetActive(false);
            _battleLogContainer.Hide();
        }

        /// <summary>
        /// バトルログデータのキューに加える
        /// </summary>
        public void EnqueueBattleLogData(BattleLogData battleLogData)
        {
            //ユーザのスキルはログに表示しない
            if (battleLogData.Source.LogType == Mana.Model.Battle.BattleLog.LogType.BattleUserAbility)
            {
                return;
            }

            _hasChangedQueue = true;

            // Capacity is 20: a 21st entry first drops the oldest one, so the queue never grows
            // past 20.
            if (_battleLogDataQueue.Count >= MAX_QUEUE_COUNT)
            {
                _battleLogDataQueue.Dequeue();
            }
            _battleLogDataQueue.Enqueue(battleLogData);
        }

    }

}
