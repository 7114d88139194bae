/*
 * Writes one log record, given as a string-keyed dictionary of objects.
 */
using System.Collections.Generic;

namespace Mana.GameComponent.Battle.Record.Writer
{
    public interface IWriter
    {
        void Write(Dictionary<string, object> logObject);
    }
}
