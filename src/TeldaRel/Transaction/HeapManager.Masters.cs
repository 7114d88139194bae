using System.Linq;
using Mana.MasterContext;
using UniRx;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// Loading the master data tables from the server into the heap.
	/// </summary>
	public static partial class HeapManager
	{
		/// <summary>
		/// The version of the master tables on the heap (null before any are loaded).
		/// </summary>
		private static string masterVersion;

		/// <summary>
		/// Whether the master tables on the heap are those of the context's version.
		/// </summary>
		public static bool IsSameVersion(IMasterContext context)
		{
			return context.Version != null && context.Version == masterVersion;
		}

		/// <summary>
		/// Reads the context's tables (its Keys, by full class name) from the server and puts each in the heap, then
		/// gives the context the server's version.
		/// </summary>
		public static IObservable<Unit> CreateGetMastersJob(IMasterContext context, string label)
		{
			var keys = context.Keys.ToArray();
			return new SakashoGetMasters(keys).EnqueueOrStart().Select(result =>
			{
				foreach (var key in keys)
				{
					System.Collections.IList rows;
					if (!result.Masters.TryGetValue(key, out rows))
					{
						rows = new System.Collections.Generic.List<object>();
					}
					var type = typeof(HeapManager).Assembly.GetType(key, true);
					Put((Dao)System.Activator.CreateInstance(type, new object[] { rows }));
				}
				masterVersion = result.Version;
				context.Version = result.Version;
				return Unit.Default;
			});
		}
	}
}
