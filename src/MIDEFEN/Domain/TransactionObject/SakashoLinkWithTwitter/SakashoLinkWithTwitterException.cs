using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.SakashoLinkWithTwitter
{
	/// <summary>
	/// A Twitter link's error; when the Twitter user is already linked to another player, that player's id (the
	/// error detail's "player_id").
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

		/// <summary>
		/// Null when the error detail is missing or has no "player_id".
		/// </summary>
		public long? ExistsPlayerId { get; private set; }
	}
}
