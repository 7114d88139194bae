using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.SakashoLinkWithTwitter
{
	/// <summary>
	/// A refused Twitter link, with the id of the player the Twitter account already belongs to when the
	/// error detail names one ("player_id").
	/// </summary>
	public class SakashoLinkWithTwitterException : SakashoException
	{
		public SakashoLinkWithTwitterException(SakashoError error) : base(error)
		{
			if (parsedErrorDetail != null && parsedErrorDetail.Contains("player_id"))
			{
				ExistsPlayerId = long.Parse(parsedErrorDetail["player_id"].ToString());
			}
		}

		public long? ExistsPlayerId { get; private set; }
	}
}
