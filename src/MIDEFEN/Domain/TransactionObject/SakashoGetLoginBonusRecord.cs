/*
 * Requests the steps of one login bonus by id, a page at a time, optionally with each step's
 * items, and parses entries under bonuses into a LoginBonusRecord. Parse then adds the bonus's
 * name and max_count, which sit beside the page list in the answer.
 */
using System.Collections;
using MIDEFEN.Domain.TransactionObject.Response;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Reads a login bonus's steps (with their items when asked).
	/// </summary>
	public class SakashoGetLoginBonusRecord : ObservableSakashoApiBase<SakashoGetLoginBonusRecord.LoginBonusRecord>
	{
		public class LoginBonusRecord : SakashoPageBase<LoginBonusRecordEntry>
		{
			public string Name { get; set; }
			/// <summary>
			/// Holds max_count as sent; it is not checked against the steps read.
			/// </summary>
			public int MaxCount { get; set; }
		}

		private int _id;
		private bool _withItems;
		private int _page;
		private int _ipp;

		public SakashoGetLoginBonusRecord(int id, bool withItems, int page, int ipp)
		{
			_id = id;
			_withItems = withItems;
			_page = page;
			_ipp = ipp;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoLoginBonus.GetLoginBonusRecord(_id, _withItems, _page, _ipp, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override LoginBonusRecord Parse(IDictionary dict)
		{
			var record = SakashoPageParser<LoginBonusRecord, LoginBonusRecordEntry>.Parse(dict, "bonuses");
			// Both keys are required once the page is parsed: a missing name throws on ToString,
			// and a missing or non-integer max_count throws in int.Parse.
			record.Name = dict["name"].ToString();
			record.MaxCount = int.Parse(dict["max_count"].ToString());
			return record;
		}
	}
}
