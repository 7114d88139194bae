
/*
 * Base for panels that SceneDebug spawns and initializes; subclasses override _Initialize for
 * their own setup.
 */
namespace Mana.GameComponent.ManaDebug.UGUIDebugMenu {
    /// <summary>
    /// デバッグメニューで出現する機能の基底クラス
    /// </summary>
    public class DebugContainerBase : GameBehaviour {

        protected SceneDebug _sceneDebug;
        
        
        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize(SceneDebug sceneDebug){
            // Set before _Initialize so overrides can already use the owning SceneDebug.
            _sceneDebug = sceneDebug;
            _Initialize();
        }
        /// <summary>
        /// オーバーライド用初期化処理
        /// </summary>
        protected virtual void _Initialize(){
            
        }

    }
}
