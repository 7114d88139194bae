/*
 * Requests the player's status in each login bonus whose id is given, and parses entries under
 * statuses into a container of LoginBonusStatus, each with its count, whether the next login
 * counts and its API name.
 */
using System.Collections;
using MIDEFEN.Domain.TransactionObject.Response;
using MIDEFEN.Domain.TransactionObject.SakashoEntryContainers;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// Reads the player's progress in the given login bonuses.
	/// </summary>
	public class SakashoGetLoginBonusStatus : ObservableSakashoApiBase<SakashoGetLoginBonusStatus.LoginBonusStatusEntryContainer>
	{
		/// <summary>
		/// Adds nothing to EntryContainer; it gives this API's result a concrete type.
		/// </summary>
		public class LoginBonusStatusEntryContainer : EntryContainer<LoginBonusStatus>
		{
		}

		private int[] _ids;

		public SakashoGetLoginBonusStatus(int[] ids)
		{
			_ids = ids;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoLoginBonus.GetLoginBonusStatuses(_ids, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override LoginBonusStatusEntryContainer Parse(IDictionary dict)
		{
			var container = new LoginBonusStatusEntryContainer();
			// No statuses key, or a null one, gives an empty list; each entry that is present
			// needs id, count, can_receive_next and name_for_apis, or its Parse throws.
			container.Parse(dict, "statuses");
			return container;
		}
	}
}
