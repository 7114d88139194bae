using System.Collections.Generic;

namespace MIDEFEN.Domain.Collections.Generic
{
	/// <summary>
	/// A dictionary of typed keys and values.
	/// </summary>
	public class TypedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
	}
}
