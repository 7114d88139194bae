using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common.UI;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Mana.GameComponent.ManaDebug.UGUIDebugMenu {
    /// <summary>
    /// シーン毎のデバッグ情報を表示するGUIの親クラス
    /// </summary>
    public class SceneDebug : GameBehaviour {

        [SerializeField] private Text _toggleButtonText;

        [SerializeField] private GameObject _toggledContentsGameObject;

        [SerializeField] private Transform _contentsParentTransform;
        

        protected bool _isInitialized;
        protected List<DebugContainerBase> _debugContainerBaseList = new List<DebugContainerBase>();

        /// <summary>
        /// 初期化処理
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        [System.Diagnostics.Conditional("DEBUG_MENU_ENABLED")]
        public void Initialize(List<GameObject> debugContainerBasePrefabList){
            if(_isInitialized){return;}
            
            //格納されているデバッグパネルを出現させる
            debugContainerBasePrefabList.ForEach(prefab=>
            {
                var container = CommonUITools.SpawnPrefab<DebugContainerBase>(prefab, _contentsParentTransform, true);
                container.Initialize(this);
                _debugContainerBaseList.Add(container);
            });

            _isInitialized = true;

            //初期状態は閉じておく
            SwitchDebugWindow(false);
            
            #if DEBUG_MENU_ENABLED == true
            Debug.Log("DEBUG_MENU_ENABLED");
            #endif
        }

        public T GetContainer<T>() where T : DebugContainerBase
        {
            return _debugContainerBaseList.FirstOrDefault(container => container is T) as T;
        }


        //ボタン用メソッド
        public void ToggleDebugWindow(){
            Assert.IsNotNull(_toggledContentsGameObject);
            Assert.IsNotNull(_toggleButtonText);

            SwitchDebugWindow(!_toggledContentsGameObject.activeSelf);
        }

        public void SwitchDebugWindow(bool willOpen)
        {
            _toggledContentsGameObject.SetActive(willOpen);
            _toggleButtonText.text = willOpen ? "Close" : "Open";
        }

    }
}
