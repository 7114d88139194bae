/*
 * Execute returns a non-generic IEnumerator, so the caller must drive it step by step.
 */
using System.Collections;

namespace Mana.Model.Battle.Command
{
    public interface IViewCommand
    {
        IEnumerator Execute();
    }
}
