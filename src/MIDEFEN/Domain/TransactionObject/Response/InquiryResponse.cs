/*
 * Reads one support inquiry from a server answer dictionary into typed properties; Parse is the
 * only place they are set.
 */
using System.Collections;
using TeldaRel;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// One inquiry the player sent to support and its answer.
	/// </summary>
	public class InquiryResponse : IResponseEntry
	{
		public int ID { get; private set; }

		public string Inquiry { get; private set; }

		public string Response { get; private set; }

		public UnixTime CreatedAt { get; private set; }

		public UnixTime RespondedAt { get; private set; }

		public void Parse(IDictionary parameters)
		{
			// id is required: a missing key throws, and int.Parse throws on text that is not a
			// whole number.
			ID = int.Parse(parameters["id"].ToString());
			Inquiry = parameters.Contains("inquiry") ? parameters["inquiry"].ToString() : string.Empty;
			// An absent or a null response both become the empty string, so callers never get null
			// here.
			Response = parameters.Contains("response") && parameters["response"] != null ? parameters["response"].ToString() : string.Empty;
			// A missing created_at or responded_at gives a UnixTime of 0.
			CreatedAt = new UnixTime(parameters.Contains("created_at") ? long.Parse(parameters["created_at"].ToString()) : 0L);
			RespondedAt = new UnixTime(parameters.Contains("responded_at") ? long.Parse(parameters["responded_at"].ToString()) : 0L);
		}
	}
}
