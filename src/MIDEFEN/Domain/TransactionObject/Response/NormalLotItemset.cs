using System.Collections;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// One item of a lot's item set: its value (a card id), its group and its chance as percent text.
	/// </summary>
	public class NormalLotItemset : IResponseEntry
	{
		public uint Value { get; private set; }

		public string GroupKey { get; private set; }

		public double ProbabilityValue { get; private set; }

		/// <summary>
		/// The chance in percent, as text with the decimals the request asked for.
		/// </summary>
		public string Probability { get; set; }

		public void Parse(IDictionary parameters)
		{
			Value = uint.Parse(parameters["value"].ToString());
			GroupKey = parameters["group_key"].ToString();
			ProbabilityValue = double.Parse(parameters["probability"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
