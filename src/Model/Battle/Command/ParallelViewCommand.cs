/*
 * Runs every registered command at the same time. Execute creates each command's iterator, then
 * advances all of them once per frame. It finishes on the first pass where none is still running.
 * Commands added after an execution has started are not part of that execution.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// 登録されたView Commandを並列で実行する
    /// 全てのコマンドが終了したらwhileから抜ける
    /// </summary>
    public class ParallelViewCommand : IViewCommand
    {
        public event Action Begin = () => { };
        public event Action Finish = () => { };

        // 実行するコマンド
        private List<IViewCommand> _commands;

        public ParallelViewCommand()
        {
            _commands = new List<IViewCommand>();
        }


        public uint CommandCount { get { return (uint)_commands.Count; } }

        public void AddCommand(IViewCommand command)
        {
            _commands.Add(command);
        }

        /// <summary>
        /// 登録されたコマンドを並列で実行する
        /// </summary>
        public virtual IEnumerator Execute()
        {
            // Because Execute is an iterator, Begin fires on the first MoveNext, not when Execute
            // is called.
            Begin();

            var iterators = new List<IEnumerator>();
            _commands.ForEach(command => iterators.Add(command.Execute()));

            while (true)
            {
                bool isDone = true;

                // Every iterator is advanced on every pass, including those already finished. The
                // loop ends on the first pass where all of them return false, so with no commands
                // it finishes without yielding a frame.
                iterators.ForEach(it =>
                {
                    if (it.MoveNext())
                    {
                        isDone = false;
                    }
                });

                if (isDone)
                {
                    Finish();
                    yield break;
                }

                yield return null;
            }
        }

        public override string ToString()
        {
            return string.Format("[ParallelViewCommand: CommandCount={0},\nCommandNames={1}]",
                CommandCount, string.Join(",\n", _commands.Select(command => command.ToString()).ToArray()));
        }
    }
}
