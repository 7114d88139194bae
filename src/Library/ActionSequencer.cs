using System;
using System.Collections.Generic;

namespace Mana.Library
{
    /// <summary>
    /// Runs steps one after another: each step is handed the call that starts the next, so a step that
    /// waits for an animation calls it when the animation ends.
    /// </summary>
    public class ActionSequencer
    {
        private readonly Queue<Action<Action>> _sequences = new Queue<Action<Action>>();

        /// <summary>
        /// Adds a step after those already added.
        /// </summary>
        public void AddSequence(Action<Action> sequence)
        {
            _sequences.Enqueue(sequence);
        }

        /// <summary>
        /// Starts the first step not yet run; the rest follow as each step calls its next.
        /// </summary>
        public void Execute()
        {
            if (_sequences.Count == 0)
            {
                return;
            }
            var sequence = _sequences.Dequeue();
            sequence(Execute);
        }
    }
}
