// Stand-in for UniRx.Scheduler (UniRx library): the schedulers the game names, from System.Reactive.Concurrency.
using System.Reactive.Concurrency;

namespace UniRx
{
    public static class Scheduler
    {
        public static IScheduler ThreadPool { get { return ThreadPoolScheduler.Instance; } }
    }
}
