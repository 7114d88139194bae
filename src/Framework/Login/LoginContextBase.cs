/*
 * Shared base for login and startup contexts. Each finished step is passed to LogDone, which
 * stamps the time in a private logger and forwards the step's LoadingStatus to the progress
 * reporter given at construction.
 */
using UnityEngine;
using UniRx;

namespace Mana.Framework.Login
{
    public abstract class LoginContextBase : ILoginContext
    {
        private TimeLogger _timeLogger;

        private IProgress<LoadingNotifier.LoadingStatus> _loadingReporter;

        public LoginContextBase(IProgress<LoadingNotifier.LoadingStatus> loadingReporter)
        {
            _timeLogger = new TimeLogger();

            _loadingReporter = loadingReporter;
        }

        public void LogDone(ILoginProcess process)
        {
            _timeLogger.Log(process.GetType().Name);

            // The reporter is used without a null check, so contexts must be built with a real
            // reporter.
            _loadingReporter.Report(process.LoadingStatus);
        }

        private class TimeLogger
        {
            private float startTime;
            private float lastTime;

            public TimeLogger()
            {
                startTime = Time.realtimeSinceStartup;
                lastTime = startTime;
            }

            public void Log(string target)
            {
                float now = Time.realtimeSinceStartup;
                lastTime = now;
            }
        }
    }
}
