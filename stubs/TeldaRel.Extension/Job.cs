// Stand-in for TeldaRel.Extension's coroutine jobs (in-house, not in the first commit): a Job is a named coroutine, a SerializeJob runs jobs one after another, JobManager runs them on the frame loop.
using System.Collections;
using System.Collections.Generic;
using UniRx;

namespace TeldaRel.Extension
{
    public class Job
    {
        public string Name { get; private set; }
        public bool IsDone { get; private set; }

        private readonly IEnumerator _routine;

        public Job(IEnumerator routine, string name)
        {
            _routine = routine;
            Name = name;
        }

        public virtual IEnumerator Run()
        {
            yield return _routine;
            IsDone = true;
        }
    }

    public class SerializeJob : Job
    {
        private readonly List<Job> _jobs = new List<Job>();

        public SerializeJob(string name) : base(null, name)
        {
        }

        public void AddJob(Job job)
        {
            _jobs.Add(job);
        }

        public override IEnumerator Run()
        {
            for (int i = 0; i < _jobs.Count; i++)
            {
                yield return _jobs[i].Run();
            }
        }
    }

    public static class JobManager
    {
        /// <summary>Starts the job as a coroutine on the main thread dispatcher.</summary>
        public static void Run(Job job)
        {
            MainThreadDispatcher.StartCoroutine(job.Run());
        }
    }
}
