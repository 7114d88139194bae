/*
 * Base class for all scene parameter objects. It adds a tutorial step that any scene can read
 * through IsTutorial and that is set after construction with SetTutorialStep.
 */
namespace Mana.Model.SceneParameter
{
    public abstract class SceneParam
    {
        protected SceneParam()
        {

        }

        /// <summary>
        /// チュートリアルの進捗
        /// 0 = チュートリアル中ではない
        /// </summary>
        public int TutorialStep { get; private set; }

        /// <summary>
        /// チュートリアルかどうか？
        /// </summary>
        public bool IsTutorial
        {
            get
            {
                // Any value other than 0 counts as tutorial mode, negative values included; for
                // example, step 3 gives true.
                return !(TutorialStep == 0);
            }
        }

        /// <summary>
        /// チュートリアルの進捗をセットする
        /// </summary>
        /// <param name="tutorialStep"></param>
        public void SetTutorialStep(int tutorialStep)
        {
            // Can be called at any time; setting 0 turns tutorial mode off again.
            this.TutorialStep = tutorialStep;
        }

    }
}
