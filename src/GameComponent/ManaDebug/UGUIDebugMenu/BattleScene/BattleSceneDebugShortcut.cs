/*
 * Keyboard shortcuts for battle debugging, checked in Update: releasing P deploys a unit and plays
 * an effect through containers taken from the SceneDebug passed to Initialize, and releasing F
 * toggles an artificial load. Initialize has to run before P is used because DeployAndPlay reads
 * _sceneDebug.
 */
namespace Mana.GameComponent.ManaDebug.UGUIDebugMenu.BattleScene {
    using Mana.Framework.GameComponent;
    using Mana.GameComponent.Common;
    using Mana.GameComponent.Battle.UI.Hand;
    using Mana.GameComponent.Battle;
    using Mana.GameComponent.Battle.Controller;

    using Mana.Scene;
    using Mana.Model.Battle;
    using Mana.Model.Card;



    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// バトル画面に追加するショートカット
    /// </summary>
    public class BattleSceneDebugShortcut : GameBehaviour {

        private SceneDebug _sceneDebug;
        private bool _isBadPerformanceEmulated;

        public BattleSceneDebugShortcut() {
        }

        void Update() {
            if (Input.GetKeyUp(KeyCode.P)) {
                DeployAndPlay();
            }

            if (Input.GetKeyUp(KeyCode.F)) {
                ToggleIsBadPerformanceEmulated();
            }

            if (_isBadPerformanceEmulated) {
                // While enabled, each frame creates and destroys 50000 GameObjects, adding
                // per-frame cost that lowers the frame rate.
                for (int i = 0; i < 50000; i++) {
                    GameObject obj = new GameObject();
                    Destroy(obj);
                }
            }
        }
        
        public void Initialize(SceneDebug sceneDebug) {
            _sceneDebug = sceneDebug;
        }

        public void DeployAndPlay() {
            DeployUnitDebugContainer container = _sceneDebug.GetContainer<DeployUnitDebugContainer>();
            PlayEffectDebugContainer effectContainer = _sceneDebug.GetContainer<PlayEffectDebugContainer>();
            container.Execute();
            effectContainer.PlayEffect();
        }

        public void ToggleIsBadPerformanceEmulated() {
            // Plain negation: true becomes false and false becomes true.
            _isBadPerformanceEmulated = _isBadPerformanceEmulated ? false : true;
        }
    }
}
