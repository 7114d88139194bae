using MIDEFEN.Domain.TransactionObject.Response;

namespace MIDEFEN.Domain.TransactionObject
{
	/// <summary>
	/// A page of published news items.
	/// </summary>
	public class InformationPage : SakashoPageBase<Information>
	{
	}
}
