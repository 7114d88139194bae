/*
 * State named "main". It hands playback to the transition controller's StartScenario and its
 * coroutine ends at once. The move to "result" happens later, from the transition controller's
 * scenario-end handler.
 */
namespace Mana.GameComponent.Story
{
    using Mana.GameComponent.Common;
    using Mana.GameComponent.Scenario.Controller;
    using System.Collections;
    /// <summary>
    /// シナリオシーンのメインの状態
    /// </summary>
    public class ScenarioStateMain : ManaState
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ScenarioStateMain()
        {
            stateName = "main";
        }

        /// <summary>
        /// 処理本体
        /// </summary>
        /// <returns>コルーチン</returns>
        protected override IEnumerator _Coroutine()
        {
            // コントローラのシナリオ遷移管理へ移譲
            SceneSingleton<ScenarioSceneController>.Instance.TransitionController.StartScenario();

            yield break;
        }
    }
}
