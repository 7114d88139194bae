using System.Collections.Generic;

namespace TeldaRel.HadoopLog
{
	/// <summary>
	/// Queues analysis log records and sends the queue to the server's log store.
	/// </summary>
	public class HadoopLogManager
	{
		private static HadoopLogManager _default;

		private readonly List<IHadoopLog> _queue = new List<IHadoopLog>();

		public static HadoopLogManager Default
		{
			get { return _default ?? (_default = new HadoopLogManager()); }
		}

		public void EnqueueList(List<IHadoopLog> logs)
		{
			_queue.AddRange(logs);
		}

		/// <summary>
		/// Sends every queued record (oldest first) and empties the queue.
		/// </summary>
		public void ProcessQueue()
		{
			foreach (var log in _queue)
			{
				SakashoAnalysisLog.Send(log.SakashoLogLabel, log.ToLtsv());
			}
			_queue.Clear();
		}
	}
}
