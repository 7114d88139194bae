using System.Collections.Generic;

namespace MIDEFEN.Domain.Collections.Generic.Lot
{
	/// <summary>
	/// Draws by relative weight: an item's chance is its weight over the sum of all weights; weight 0 is never drawn.
	/// </summary>
	public class RelativeLot : ILot
	{
		private static readonly System.Random random = new System.Random();

		public int Draw(IList<float> weights)
		{
			float total = 0f;
			foreach (var weight in weights)
			{
				total += weight > 0f ? weight : 0f;
			}
			if (total <= 0f)
			{
				return -1;
			}
			var point = (float)(random.NextDouble() * total);
			for (int i = 0; i < weights.Count; i++)
			{
				if (weights[i] <= 0f)
				{
					continue;
				}
				if (point < weights[i])
				{
					return i;
				}
				point -= weights[i];
			}
			for (int i = weights.Count - 1; i >= 0; i--)
			{
				if (weights[i] > 0f)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
