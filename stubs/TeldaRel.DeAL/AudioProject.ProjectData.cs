// Stand-in for the DeAL audio middleware's project update (TeldaRel.DeAL, not rebuilt): a project data file (Banks.json) read in; done on the next frame.
using System.Collections;
using System.Collections.Generic;
using UniRx;

namespace TeldaRel
{
    /// <summary>An asynchronous middleware job: done once it ends; ErrorObj holds what went wrong, if anything.</summary>
    public interface IWaitObject
    {
        bool IsDone { get; }

        System.Exception ErrorObj { get; }
    }
}

namespace TeldaRel.DeAL
{
    public partial class AudioProject
    {
        private class ProjectUpdate : IWaitObject
        {
            public bool IsDone { get; set; }

            public System.Exception ErrorObj { get; set; }
        }

        /// <summary>The project data files read in so far, oldest first.</summary>
        public readonly List<string> UpdatedProjects = new List<string>();

        /// <summary>Reads in a project data file (its banks, events and channels): done on the next frame.</summary>
        public IWaitObject UpdateProject(string projectJsonPath)
        {
            ProjectUpdate update = new ProjectUpdate();
            if (string.IsNullOrEmpty(projectJsonPath))
            {
                update.ErrorObj = new System.ArgumentException("no project data path");
                update.IsDone = true;
                return update;
            }
            MainThreadDispatcher.StartCoroutine(_Update(update, projectJsonPath));
            return update;
        }

        private IEnumerator _Update(ProjectUpdate update, string projectJsonPath)
        {
            yield return null;
            UpdatedProjects.Add(projectJsonPath);
            update.IsDone = true;
        }
    }
}
