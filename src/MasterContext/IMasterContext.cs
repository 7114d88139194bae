using System.Collections.Generic;

namespace Mana.MasterContext
{
	/// <summary>
	/// A set of master tables.
	/// </summary>
	public interface IMasterContext
	{
		/// <summary>
		/// The version of the master data the tables were read in (null before they are read).
		/// </summary>
		string Version { get; set; }

		/// <summary>
		/// The dictionary tables of the set, by full class name.
		/// </summary>
		IEnumerable<string> Keys { get; }
	}
}
