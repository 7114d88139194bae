/*
 * State named "init". It initializes the scenario scene controller singleton with this state
 * machine, then switches to "main". The coroutine does this synchronously and ends without
 * yielding a frame.
 */
namespace Mana.GameComponent.Colosseum
{
    using Mana.GameComponent.Common;
    using Mana.GameComponent.Scenario.Controller;
    using System.Collections;

    /// <summary>
    /// 初期化の状態
    /// </summary>
    public class ScenarioStateInit : ManaState
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ScenarioStateInit()
        {
            stateName = "init";
        }

        /// <summary>
        /// 処理本体
        /// </summary>
        /// <returns>コルーチン</returns>
        protected override IEnumerator _Coroutine()
        {
            // シーンコントローラをシーンデータレイヤから生成
            SceneSingleton<ScenarioSceneController>.Instance
                .Initialize(StateMachine);

            // Goto comes after Initialize, so the main state finds the services and the scene
            // parameter already set.
            StateMachine.Goto("main");

            yield break;
        }
    }
}
