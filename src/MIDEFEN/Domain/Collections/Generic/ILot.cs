using System.Collections.Generic;

namespace MIDEFEN.Domain.Collections.Generic
{
	/// <summary>
	/// A way of drawing one index from a list of weights.
	/// </summary>
	public interface ILot
	{
		/// <summary>
		/// The index drawn, or -1 when nothing can be drawn.
		/// </summary>
		int Draw(IList<float> weights);
	}
}
