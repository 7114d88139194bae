using System.Collections;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// An error answered by the Sakasho server: its id, code text and the parsed detail.
	/// </summary>
	public class SakashoException : System.Exception
	{
		protected IDictionary parsedErrorDetail;

		public SakashoException(SakashoError error) : base(error.ToString())
		{
			Error = error;
			if (!string.IsNullOrEmpty(error.Detail))
			{
				parsedErrorDetail = MiniJSON.Json.Deserialize(error.Detail) as IDictionary;
			}
		}

		public SakashoError Error { get; private set; }

		public SakashoErrorId ErrorId { get { return Error.ErrorId; } }

		public string ErrorCode { get { return Error.ErrorCode; } }
	}
}
