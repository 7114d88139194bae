using MIDEFEN.Domain.TransactionObject.SakashoEntryContainers;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.SakashoRecover
{
	/// <summary>
	/// The answer of a recovery: the interrupted purchases it finished.
	/// </summary>
	public class RecoverResponse : SakashoResponseBase
	{
		public RecoverResponse()
		{
			Success = new EntryContainer<RecoverSuccess>();
		}

		public EntryContainer<RecoverSuccess> Success { get; private set; }
	}
}
