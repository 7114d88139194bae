using System.Collections.Generic;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// Runs the server requests one at a time in the order they were queued.
	/// </summary>
	public static class TransactionManager
	{
		private static readonly Queue<ITransactionRequest> queue = new Queue<ITransactionRequest>();
		private static ITransactionRequest running;
		private static bool starting;

		public static bool IsInstanceExist { get; private set; }

		/// <summary>
		/// Starts the request now if none is running, else after those queued before it.
		/// </summary>
		public static void EnqueueOrStart(ITransactionRequest request)
		{
			IsInstanceExist = true;
			queue.Enqueue(request);
			if (running == null)
			{
				StartNext();
			}
		}

		/// <summary>
		/// Forgets the queued and running requests (the game started again).
		/// </summary>
		public static void Reset()
		{
			queue.Clear();
			running = null;
			starting = false;
		}

		private static void StartNext()
		{
			starting = true;
			while (running == null && queue.Count > 0)
			{
				var request = queue.Dequeue();
				running = request;
				request.Start(() =>
				{
					if (running == request)
					{
						running = null;
						if (!starting)
						{
							StartNext();
						}
					}
				});
			}
			starting = false;
		}
	}
}
