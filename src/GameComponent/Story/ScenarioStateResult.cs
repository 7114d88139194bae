/*
 * State named "result", entered when the scenario ends. It hands off to the result controller's
 * StartResultProcess and its coroutine ends at once without yielding.
 */
namespace Mana.GameComponent.Story
{
    using Mana.GameComponent.Common;
    using Mana.GameComponent.Scenario.Controller;
    using System.Collections;
    /// <summary>
    /// 結果の描画の状態
    /// </summary>
    public class ScenarioStateResult : ManaState
    {
        public ScenarioStateResult()
        {
            stateName = "result";
        }

        protected override IEnumerator _Coroutine()
        {
            // コントローラの結果処理制御へ移譲
            SceneSingleton<ScenarioSceneController>.Instance.ResultController.StartResultProcess();

            yield break;
        }
    }
}
