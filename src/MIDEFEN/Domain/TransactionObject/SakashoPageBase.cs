using System.Collections.Generic;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// One page of a paged answer: its entries and where it stands among the pages.
	/// </summary>
	public abstract class SakashoPageBase<TEntry> : SakashoResponseBase where TEntry : IResponseEntry
	{
		protected SakashoPageBase()
		{
			EntryList = new List<TEntry>();
		}

		public List<TEntry> EntryList { get; private set; }

		public int Page { get; set; }

		public int ItemsPerPage { get; set; }

		public int Total { get; set; }

		public bool HasNext { get; set; }
	}
}
