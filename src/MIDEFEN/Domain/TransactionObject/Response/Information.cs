/*
 * Reads one news item out of the server's parameter dictionary. Parse sets every property through
 * the two helpers, so a missing or null key yields an empty string or zero instead of an
 * exception, while a present number that does not parse makes long.Parse throw.
 */
using System.Collections;
using TeldaRel;
using TeldaRel.Transaction;

namespace MIDEFEN.Domain.TransactionObject.Response
{
	/// <summary>
	/// One published news item (information) as the server sends it.
	/// </summary>
	public class Information : IResponseEntry
	{
		public enum Kinds
		{
			NEWS = 1,
			INFO = 2,
		}

		public int ID { get; private set; }

		public Kinds Kind { get; private set; }

		public string KindName { get; private set; }

		public string Title { get; private set; }

		public string Body { get; private set; }

		public string UniqueKey { get; private set; }

		/// <summary>
		/// JSON object text with extra fields, or empty.
		/// </summary>
		public string Extra { get; private set; }

		/// <summary>
		/// How prominent the item is; 0 is an ordinary item.
		/// </summary>
		public int Severity { get; private set; }

		public UnixTime OpenedAt { get; private set; }

		public UnixTime UpdatedAt { get; private set; }

		/// <summary>
		/// Empty string for a missing or null key; any other value is taken by its ToString text.
		/// </summary>
		private static string Text(IDictionary parameters, string key)
		{
			return parameters.Contains(key) && parameters[key] != null ? parameters[key].ToString() : string.Empty;
		}

		private static long Number(IDictionary parameters, string key)
		{
			return parameters.Contains(key) && parameters[key] != null ? long.Parse(parameters[key].ToString()) : 0L;
		}

		public void Parse(IDictionary parameters)
		{
			ID = (int)Number(parameters, "id");
			// A code other than 1 or 2 is still cast and kept as an unnamed Kinds value; a missing
			// kind gives 0.
			Kind = (Kinds)(int)Number(parameters, "kind");
			KindName = Text(parameters, "kind_name");
			Title = Text(parameters, "title");
			Body = Text(parameters, "body");
			UniqueKey = Text(parameters, "unique_key");
			Extra = Text(parameters, "extra");
			Severity = (int)Number(parameters, "severity");
			// A missing time becomes unix time 0.
			OpenedAt = new UnixTime(Number(parameters, "opened_at"));
			UpdatedAt = new UnixTime(Number(parameters, "updated_at"));
		}
	}
}
