using System.Collections;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// One entry of a paged answer, read from its dictionary.
	/// </summary>
	public interface IResponseEntry
	{
		void Parse(IDictionary parameters);
	}
}
