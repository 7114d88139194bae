using System.Collections;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Reads a paged answer: the entries under the list key, and page, ipp, total and has_next where present.
	/// </summary>
	public static class SakashoPageParser<TPage, TEntry>
		where TPage : SakashoPageBase<TEntry>, new()
		where TEntry : IResponseEntry, new()
	{
		public static TPage Parse(IDictionary dict, string listKey)
		{
			var page = new TPage();
			foreach (IDictionary item in (IList)dict[listKey])
			{
				var entry = new TEntry();
				entry.Parse(item);
				page.EntryList.Add(entry);
			}
			page.Page = dict.Contains("page") ? int.Parse(dict["page"].ToString()) : 1;
			page.ItemsPerPage = dict.Contains("ipp") ? int.Parse(dict["ipp"].ToString()) : page.EntryList.Count;
			page.Total = dict.Contains("total") ? int.Parse(dict["total"].ToString()) : page.EntryList.Count;
			page.HasNext = dict.Contains("has_next") && (bool)dict["has_next"];
			return page;
		}
	}
}
