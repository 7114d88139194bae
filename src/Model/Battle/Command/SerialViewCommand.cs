/*
 * Runs registered commands one after another. Only the head iterator advances, once per frame, and
 * it is dropped when it reports completion. Finish fires once the list is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// 登録されたView Commandを直列で実行する
    /// 直列なので、次のコマンドを実行する前に、前のコマンドのexecuteメソッドが完了する必要がある。
    /// </summary>
    public class SerialViewCommand : IViewCommand
    {
        public event Action Begin = () => { };
        public event Action Finish = () => { };

        // 実行するコマンド
        private List<IViewCommand> _commands;

        public SerialViewCommand()
        {
            _commands = new List<IViewCommand>();
        }
        
        public uint CommandCount{ get { return (uint)_commands.Count; } }

        public void AddCommand(IViewCommand command)
        {
            _commands.Add(command);
        }

        /// <summary>
        /// 登録されたコマンドを直列で実行する
        /// </summary>
        public virtual IEnumerator Execute()
        {
            Begin();

            var iterators = new List<IEnumerator>();
            _commands.ForEach(command => iterators.Add(command.Execute()));

            while (true)
            {
                // With no commands, Finish fires on the first MoveNext without yielding.
                if (iterators.Count <= 0)
                {
                    Finish();
                    yield break;
                }

                // Finishing a command takes a frame of its own. With two commands of two steps
                // each, the passes go A, A, A ends, B, B, B ends, then Finish on the seventh pass.
                if (!iterators[0].MoveNext())
                {
                    iterators.RemoveAt(0);
                }

                yield return null;
            }
        }

        public override string ToString()
        {
            return string.Format("[SerialViewCommand: CommandCount={0},\nCommandNames={1}]",
                CommandCount, string.Join(",\n", _commands.Select(command => command.ToString()).ToArray()));
        }
    }
}
