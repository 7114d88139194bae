/*
 * Plays queued view commands one at a time from an external per-frame Update call. Each Update
 * advances only the oldest command by one step. When that step reports completion, the command is
 * removed and its callback invoked in the same Update. Commands added while another is playing
 * wait their turn in order.
 */
using System;
using System.Collections.Generic;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// View commandを格納してそれを遅延実行するクラス
    /// </summary>
    public class ViewCommandInvoker
    {
        private Queue<CommandContainer> _addedCommands;

        public ViewCommandInvoker()
        {
            _addedCommands = new Queue<CommandContainer>();
        }

        /// <summary>
        /// Commandを追加する
        /// </summary>
        public void AddCommand(IViewCommand command, Action callback)
        {
            _addedCommands.Enqueue(new CommandContainer(command, callback));
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public void Update()
        {
            if (_addedCommands.Count > 0)
            {
                // Peek keeps the command queued while it runs; it is dequeued only after its
                // iterator returns false.
                CommandContainer container = _addedCommands.Peek();
                if (!container.CommandIterator.MoveNext())
                {
                    var dequeued = _addedCommands.Dequeue(); // 生成したものは消す
                    dequeued.Callback();
                }
            }
        }

        public int CommandCount()
        {
            return _addedCommands.Count;
        }

        /// <summary>
        /// このクラスではIViewCommandの具象クラスと１＋１＝２理論でCommandIteratorが結びついている
        /// Commandとそれに対応したCommandIteratorを同時に管理するために用いるコンテナです。
        /// </summary>
        private class CommandContainer
        {
            public IViewCommand Command { get; private set; }
            public System.Collections.IEnumerator CommandIterator { get; set; }
            public Action Callback { get; private set; }

            public CommandContainer(IViewCommand command, Action callback)
            {
                this.Command = command;
                // Execute is called when the command is added, but for iterator-method commands
                // nothing runs until the first MoveNext from Update.
                this.CommandIterator = command.Execute();

                // A null callback is replaced with a no-op, so Update can invoke Callback without
                // checking for null.
                if (callback != null)
                {
                    this.Callback = callback;
                }
                else
                {
                    this.Callback = () => { };
                }
            }
        }
    }
}
