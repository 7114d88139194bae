using System.Collections.Generic;

namespace MIDEFEN.Domain.Collections.Generic
{
	/// <summary>
	/// A dictionary of typed keys and values.
	/// </summary>
	public class TypedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		/// <summary>
		/// The values as a list of their own.
		/// </summary>
		public List<TValue> GetValues()
		{
			return new List<TValue>(Values);
		}
	}
}
