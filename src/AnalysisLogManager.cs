/*
 * Forwards game analysis logs into the shared Hadoop log queue. On creation it registers its
 * Enqueue with AnalysisLogHelper. Logs that fail IsValid are dropped, and the rest wait in the
 * queue until SendQueued asks the default HadoopLogManager to process it.
 */
using TeldaRel.HadoopLog;
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.Model.AnalysisLog;

namespace Mana
{
    public class AnalysisLogManager : GameSingleton<AnalysisLogManager>
    {
        protected override void OnCreated()
        {
            base.OnCreated();
            AnalysisLogHelper.RegisterDelegate(Enqueue<IAnalysisLog>);
        }

        public static void Enqueue<T>(T log) where T : IAnalysisLog
        {
            if ( log == null)
                return;

            Enqueue<T>(new List<T>() {log});
        }

        public static void Enqueue<T>(IEnumerable<T> logs) where T : IAnalysisLog
        {
            List<IHadoopLog> iLogs = new List<IHadoopLog>();
            foreach (var log in logs)
            {
                if (!log.IsValid())
                    continue;

                // Each log type must also implement IHadoopLog, or this cast throws.
                iLogs.Add((IHadoopLog)log);
            }

            HadoopLogManager.Default.EnqueueList(iLogs);
        }

        public static void SendQueued()
        {
            HadoopLogManager.Default.ProcessQueue();
        }
    }
}
