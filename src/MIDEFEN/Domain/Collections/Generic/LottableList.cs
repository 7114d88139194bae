using System.Collections.Generic;

namespace MIDEFEN.Domain.Collections.Generic
{
	/// <summary>
	/// Items with weights, drawn by the lot TLot.
	/// </summary>
	public class LottableList<T, TLot> where TLot : ILot, new()
	{
		private readonly List<T> _items = new List<T>();
		private readonly List<float> _weights = new List<float>();
		private readonly TLot _lot = new TLot();

		public void Add(T item, float weight)
		{
			_items.Add(item);
			_weights.Add(weight);
		}

		/// <summary>
		/// Sets the weight of the item (0 takes it out of later draws).
		/// </summary>
		public void Replace(T item, float weight)
		{
			var index = _items.IndexOf(item);
			if (index >= 0)
			{
				_weights[index] = weight;
			}
		}

		/// <summary>
		/// Draws one item; default(T) when no item has weight left.
		/// </summary>
		public T Lot()
		{
			var index = _lot.Draw(_weights);
			return index < 0 ? default(T) : _items[index];
		}
	}
}
