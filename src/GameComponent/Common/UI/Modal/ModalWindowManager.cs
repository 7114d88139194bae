/*
 * Creates and hands out modal windows by type. Initialize maps each prefab by its name, and Get<T>
 * looks up the prefab whose name equals T's class name. Get<T> spawns T under the shared parent,
 * or respawns it after it was destroyed, and caches it per type. On each spawn it runs the
 * window's Initialize plus the initializer registered with SetInitializer. A registered
 * initializer is moved to a "used" map after its first run and replayed on later respawns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Mana.Model.Config;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Modal
{
    /// <summary>
    /// モーダル窓を管理するクラス
    /// </summary>
    public class ModalWindowManager : GameBehaviour
    {
        /// <summary>
        /// モーダル窓の親Transform
        /// </summary>
        [SerializeField]
        private Transform _modalWindowParentTransform;

        /// <summary>
        /// モーダル窓のPrefabリスト
        /// </summary>
        [SerializeField]
        private List<GameObject> _modalWindowPrefabList;

        /// <summary>
        /// クラス名とPrefab名を紐付けているマップ
        /// </summary>
        private Dictionary<string, GameObject> _nameToPrefabMap = new Dictionary<string, GameObject>();

        /// <summary>
        /// 型とモーダル窓を紐付けているマップ
        /// </summary>
        private Dictionary<Type, ModalWindow> _typeToModalWindowMap = new Dictionary<Type, ModalWindow>();

        /// <summary>
        /// 型とイニシャライザを紐付けているマップ
        /// </summary>
        private Dictionary<Type, Action<ModalWindow>> _typeToInitializerMap = new Dictionary<Type, Action<ModalWindow>>();

        /// <summary>
        /// 型とInitilize済みか否を紐付けているマップ
        /// </summary>
        private Dictionary<Type, bool> _typeToIsInitializedMap = new Dictionary<Type, bool>();

        /// <summary>
        /// 型と使用済みイニシャライザを紐付けているマップ
        /// </summary>
        private Dictionary<Type, Action<ModalWindow>> _typeToUsedInitializerMap = new Dictionary<Type, Action<ModalWindow>>();

        /// <summary>
        /// Initilize済みか否か
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Repeated calls are ignored, so the prefab map is built once.
            if (_isInitialized)
            {
                return;
            }

            // Keyed by prefab name. Two prefabs with the same name make ToDictionary throw an
            // ArgumentException.
            _nameToPrefabMap = _modalWindowPrefabList
                .ToDictionary(prefab => prefab.name, prefab => prefab);
            
            _isInitialized = true;
        }

        /// <summary>
        /// 初期化メソッドのセット
        /// </summary>
        public void SetInitializer<T>(Action<T> initializer) where T : ModalWindow
        {
            // Only one pending initializer per type is allowed. Once Get consumes it, the key is
            // removed and a new one may be set.
            MANA_ASSERT.IsFalse(_typeToInitializerMap.ContainsKey(typeof(T)), ErrorCode.INVALID_METHOD_CALL, $"既にイニシャライザがセットされています:{typeof(T).Name}");
            // Wraps the typed initializer so all types fit one map; the cast succeeds because Get
            // only passes a window of type T.
            _typeToInitializerMap[typeof(T)] = (modalWindow) => initializer((T)modalWindow);
        }

        /// <summary>
        /// 型をキーにモーダル窓を取得
        /// </summary>
        public T Get<T>() where T : ModalWindow
        {
            var modalWindowType = typeof(T);
            // The == null check also catches a window destroyed by Unity, which compares equal to
            // null, so it is respawned.
            if (!_typeToModalWindowMap.ContainsKey(modalWindowType) || _typeToModalWindowMap[modalWindowType] == null)
            {
                var name = modalWindowType.Name;
                MANA_ASSERT.HasKey(_nameToPrefabMap, name, $"Initializeが呼ばれていない、もしくは{name}のクラス名とPrefab名が一致していません");
                var modalWindowPrefab = _nameToPrefabMap[name];
                _typeToModalWindowMap[modalWindowType] = CommonUITools.SpawnPrefab<T>(modalWindowPrefab, _modalWindowParentTransform);
                // A fresh spawn is marked uninitialized so the block below runs for it.
                _typeToIsInitializedMap[modalWindowType] = false;
            }

            var modalWindow = (T)_typeToModalWindowMap[modalWindowType];
            // Moving it to the last sibling draws it above the other windows under the same
            // parent.
            modalWindow.CachedTransform.SetAsLastSibling();

            // Initialization is tracked per type and reset on spawn, so a window spawned again after
            // being destroyed gets Initialize and its initializer again.
            if (!_typeToIsInitializedMap.ContainsKey(modalWindowType) || !_typeToIsInitializedMap[modalWindowType])
            {
                modalWindow.Initialize();

                if (_typeToInitializerMap.ContainsKey(modalWindowType))
                {
                    var initializer = _typeToInitializerMap[modalWindowType];
                    initializer(modalWindow);
                    // The initializer is consumed on first use. It is kept in the used map so a
                    // respawned window is configured the same way.
                    _typeToInitializerMap.Remove(modalWindowType);
                    _typeToUsedInitializerMap[modalWindowType] = initializer;
                }
                else if (_typeToUsedInitializerMap.TryGetValue(modalWindowType, out var usedInitializer))
                {
                    usedInitializer(modalWindow);
                }

                _typeToIsInitializedMap[modalWindowType] = true;
            }

            return modalWindow;
        }

        /// <summary>
        /// 全てのモーダル窓を隠す
        /// </summary>
        public void HideAll()
        {
            // ToList takes a snapshot before calling Hide on each cached window.
            _typeToModalWindowMap.Values
                .ToList()
                .ForEach((modalWindow) =>
                {
                    modalWindow.Hide();
                });
        }
    }
}
