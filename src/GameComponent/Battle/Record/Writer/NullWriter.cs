/*
 * IWriter that discards every log; RecordKeeper uses it when given no writer.
 */
using System.Collections.Generic;

namespace Mana.GameComponent.Battle.Record.Writer
{
	public class NullWriter : IWriter
	{
		public void Write(Dictionary<string, object> logObject)
		{
			// 書き込まない
		}
	}
}
