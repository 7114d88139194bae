using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.Model.AnalysisLog;
using UniRx;

namespace Mana.GameComponent.Tutorial
{
    /// <summary>
    /// Keeps the tutorial's progress on the device: the step of the first-play tutorial the player is
    /// at, and which of the function tutorials (shown once per screen, or per event) are finished.
    /// </summary>
    public class TutorialManager : GameSingleton<TutorialManager>
    {
        public enum TutorialKey
        {
            MainMenu,
            Story,
            Colosseum,
            ColosseumEvent,
            Casual,
            HeadsUp,
            GachaDust,
            GachaGem,
            DojoInduction,
            DojoWikiInduction,
            ArenaLandingOpened,
            ArenaLandingClosed,
            ArenaGuardianPick,
            ArenaCardPick
        }

        /// <summary>The first-play step that means the whole first-play tutorial is done.</summary>
        public const int COMPLETED_TUTORIAL_STEP = 99;

        private const string _STEP_KEY = "TUTORIAL_STEP";
        private const string _FINISHED_KEY_PREFIX = "TUTORIAL_FINISHED_";
        private const string _LATEST_KEY = "TUTORIAL_LATEST";

        private int _stepDetail;

        public int CurrentTutorialStep
        {
            get { return PreferenceAccessor.PreferenceAccessor.Instance.GetInt(_STEP_KEY, 0); }
        }

        private static string _FinishedKey(string key, string suffix)
        {
            return _FINISHED_KEY_PREFIX + key + (string.IsNullOrEmpty(suffix) ? string.Empty : "_" + suffix);
        }

        public bool IsFinished(TutorialKey key, string suffix = "")
        {
            return PreferenceAccessor.PreferenceAccessor.Instance.GetBool(_FinishedKey(key.ToString(), suffix), false);
        }

        /// <summary>
        /// Marks the function tutorial finished; the latest one finished is remembered unless told not to.
        /// </summary>
        public void CompleteTutorial(TutorialKey key, string suffix = "", bool isLatest = true)
        {
            PreferenceAccessor.PreferenceAccessor.Instance.SetBool(_FinishedKey(key.ToString(), suffix), true);
            if (isLatest)
            {
                PreferenceAccessor.PreferenceAccessor.Instance.SetString(_LATEST_KEY, key.ToString());
            }
            PreferenceAccessor.PreferenceAccessor.Instance.Save();
        }

        /// <summary>
        /// Marks the function tutorial of that name finished; emits once it is stored.
        /// </summary>
        public IObservable<Unit> StoreFunctionTutorial(string key)
        {
            return Observable.Defer(() =>
            {
                PreferenceAccessor.PreferenceAccessor.Instance.SetBool(_FinishedKey(key, string.Empty), true);
                PreferenceAccessor.PreferenceAccessor.Instance.Save();
                return Observable.ReturnUnit();
            });
        }

        /// <summary>
        /// Moves the first-play tutorial to the step; the step details count again from 1.
        /// </summary>
        public void SwitchTutorialStep(int tutorialStep)
        {
            PreferenceAccessor.PreferenceAccessor.Instance.SetInt(_STEP_KEY, tutorialStep);
            PreferenceAccessor.PreferenceAccessor.Instance.Save();
            _stepDetail = 0;
        }

        public bool IsCompletedAllTutorialStep()
        {
            return CurrentTutorialStep >= COMPLETED_TUTORIAL_STEP;
        }

        /// <summary>
        /// Logs that the player reached the next detail of the current step (or the given detail).
        /// </summary>
        public void EnqueueCurrentTutorialStepDetail(int stepDetail = -1)
        {
            _stepDetail = stepDetail >= 0 ? stepDetail : _stepDetail + 1;
            AnalysisLogManager.Enqueue(AnalysisLog_FIRST_PLAY.Create(CurrentTutorialStep, _stepDetail));
        }

        /// <summary>
        /// Forgets every step and finished tutorial.
        /// </summary>
        public void ResetTutorialData()
        {
            foreach (TutorialKey key in System.Enum.GetValues(typeof(TutorialKey)))
            {
                PreferenceAccessor.PreferenceAccessor.Instance.DeleteKey(_FinishedKey(key.ToString(), string.Empty));
            }
            PreferenceAccessor.PreferenceAccessor.Instance.DeleteKey(_STEP_KEY);
            PreferenceAccessor.PreferenceAccessor.Instance.DeleteKey(_LATEST_KEY);
            PreferenceAccessor.PreferenceAccessor.Instance.Save();
            _stepDetail = 0;
        }
    }
}
