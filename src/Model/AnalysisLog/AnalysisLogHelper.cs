namespace Mana.Model.AnalysisLog
{
	/// <summary>
	/// Hands analysis logs to whoever registered to take them (AnalysisLogManager); logs enqueued before that are dropped.
	/// </summary>
	public static class AnalysisLogHelper
	{
		private static System.Action<IAnalysisLog> _enqueue;

		public static void RegisterDelegate(System.Action<IAnalysisLog> enqueue)
		{
			_enqueue = enqueue;
		}

		public static void Enqueue(IAnalysisLog log)
		{
			if (_enqueue != null)
			{
				_enqueue(log);
			}
		}
	}
}
