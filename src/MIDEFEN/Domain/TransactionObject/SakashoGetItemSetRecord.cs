using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MIDEFEN.Domain.TransactionObject.Response;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Reads the item set of a draw (by its unique key) with each item's chance: the odds that the gacha shows.
	/// </summary>
	public class SakashoGetItemSetRecord : ObservableSakashoApiBase<SakashoGetItemSetRecord.NormalLotItemsetContainer>
	{
		public class NormalLotItemsetContainer : SakashoResponseBase
		{
			private readonly int _decimals;

			public NormalLotItemsetContainer(int decimals)
			{
				_decimals = decimals;
				EntryList = new List<NormalLotItemset>();
			}

			public List<NormalLotItemset> EntryList { get; private set; }

			public List<string> GroupKeys
			{
				get { return EntryList.Select(entry => entry.GroupKey).Distinct().ToList(); }
			}

			/// <summary>
			/// The summed chance of a group as percent text; with withPercent the text ends in "%".
			/// </summary>
			public string ProbabilityFor(string groupKey, bool withPercent)
			{
				var sum = EntryList.Where(entry => entry.GroupKey == groupKey).Sum(entry => entry.ProbabilityValue);
				return Format(sum) + (withPercent ? "%" : string.Empty);
			}

			public string Format(double percent)
			{
				return percent.ToString("F" + _decimals, CultureInfo.InvariantCulture);
			}
		}

		private string _uniqueKey;
		private int _maxDecimals;
		private int _decimals;

		/// <summary>
		/// Chances are rounded to maxDecimals decimals and shown with decimals decimals.
		/// </summary>
		public SakashoGetItemSetRecord(string uniqueKey, int maxDecimals, int decimals)
		{
			_uniqueKey = uniqueKey;
			_maxDecimals = maxDecimals;
			_decimals = decimals;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoLot.GetItemSetRecord(_uniqueKey, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override NormalLotItemsetContainer Parse(IDictionary dict)
		{
			var container = new NormalLotItemsetContainer(_decimals);
			foreach (IDictionary itemset in (IList)dict["itemsets"])
			{
				var entry = new NormalLotItemset();
				entry.Parse(itemset);
				entry.Probability = container.Format(System.Math.Round(entry.ProbabilityValue, _maxDecimals));
				container.EntryList.Add(entry);
			}
			return container;
		}
	}
}
