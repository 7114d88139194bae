/*
 * Requests the named master tables and reads the answer into a Result: the version string and each
 * table's row list by name. HeapManager's master loading builds a table from each list and puts an
 * empty one for any name the answer lacks.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// Reads the named master tables and the master data's version from the server.
	/// </summary>
	public class SakashoGetMasters : ObservableSakashoApiBase<SakashoGetMasters.Result>
	{
		public class Result : SakashoResponseBase
		{
			public string Version { get; internal set; }

			/// <summary>Each table's rows by its name.</summary>
			public Dictionary<string, IList> Masters { get; private set; }

			public Result()
			{
				Masters = new Dictionary<string, IList>();
			}
		}

		private readonly string[] _names;

		public SakashoGetMasters(string[] names)
		{
			_names = names;
		}

		protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
		{
			return SakashoMasterData.GetMasters(_names, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
		}

		protected override Result Parse(IDictionary dict)
		{
			// A missing or null version stays null, and IsSameVersion never matches a null
			// version.
			var result = new Result { Version = dict["version"] != null ? dict["version"].ToString() : null };
			// With no masters object the cast gives null and the loop throws; the base class
			// catches that and fails the request with it.
			foreach (DictionaryEntry master in (IDictionary)dict["masters"])
			{
				result.Masters[master.Key.ToString()] = (IList)master.Value;
			}
			return result;
		}
	}
}
