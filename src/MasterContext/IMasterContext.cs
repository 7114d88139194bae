using System.Collections.Generic;

namespace Mana.MasterContext
{
	/// <summary>
	/// A set of master tables: their data version and the heap keys of the tables it reads.
	/// </summary>
	public interface IMasterContext
	{
		string Version { get; set; }

		IEnumerable<string> Keys { get; }
	}
}
