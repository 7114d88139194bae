using UnityEngine;
using Mana.Framework.GameComponent;
using Mana.Model.Card;
using Mana.GameComponent.ManaDebug.DebugMenu;

namespace Mana.Scene
{
    /// <summary>
    /// The root object of a scene: Awake calls _EarlyInitialize ahead of every Start in the scene, and
    /// Start calls _Initialize, where each scene sets itself up.
    /// </summary>
    public abstract class SceneRoot : TeldaRel.GameBehaviour
    {
        void Awake()
        {
            _EarlyInitialize();
        }

        protected virtual void Start()
        {
            _Initialize();
        }

        protected virtual void _EarlyInitialize() { }

        protected virtual void _Initialize()
        {
            // 時間経過を通常に
            Time.timeScale = 1.0f;
            // The current JST time is cached for the cards' release check (CardInfo.IsReleased).
            CardInfo.CachedCurrentDateTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();

            // デバッグモードを起動する: in a debug build the scene's debug menu sits on the root
            if (Debug.isDebugBuild)
            {
                SceneDebug sceneDebug = GetComponent<SceneDebug>();
                if (sceneDebug != null)
                {
                    sceneDebug.StartDebugMode();
                }
            }
        }
    }
}
