/*
 * The bonus ids go to SakashoLoginBonus.IncrementLoginCount with the handler's callbacks, and
 * Parse fills an entry container of IncrementLoginCountResult from the answer's "results" list.
 */
using System.Collections;
using MIDEFEN.Domain.TransactionObject.Response;
using MIDEFEN.Domain.TransactionObject.SakashoEntryContainers;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Counts today's login in the given login bonuses (the server gives the items of the steps reached).
	/// </summary>
	public class SakashoIncrementLoginCount : ObservableSakashoApiBase<SakashoIncrementLoginCount.IncrementLoginCountResultEntryContainer>
	{
		public class IncrementLoginCountResultEntryContainer : EntryContainer<IncrementLoginCountResult>
		{
		}

		/// <summary>
		/// Passed through as given; neither a null nor an empty array is checked here.
		/// </summary>
		private int[] _ids;

		public SakashoIncrementLoginCount(int[] ids)
		{
			_ids = ids;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoLoginBonus.IncrementLoginCount(_ids, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override IncrementLoginCountResultEntryContainer Parse(IDictionary dict)
		{
			var container = new IncrementLoginCountResultEntryContainer();
			// The container is filled in place from the "results" key before it is returned.
			container.Parse(dict, "results");
			return container;
		}
	}
}
