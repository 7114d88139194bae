/*
 * Plays one-off battle effects by spawning a prefab, loaded once by the constructor from the
 * SimplePlay effect folder, under the battle UI's overlay container at a given position. Each Show
 * method wraps a private coroutine in a UniRx observable, so its onFinished callback runs when the
 * coroutine completes. The particle path waits an optional per-prefab delay, then fires the shared
 * display-value action, and ends once the spawned object is destroyed. The animator path plays a
 * named animation through the prefab's AnimatorHandler and ends when that handler reports
 * completion.
 */
using System.Collections;
using Mana.GameComponent.Common.UI;
using Mana.Library.Animation;
using Mana.Resource;
using UnityEngine;
using UniRx;
using System;

namespace Mana.GameComponent.Battle.Command.EffectLogic
{
    public class SimplePlayEffectLogic
    {
        // パーティクルエフェクトの親ととなるObject
        private GameObject _effectPrefab;

        // パーティクルエフェクトの設置位置
        private Transform _parentTransform;
        
        private BattleUI _battleUI;
        
        // パーティクルエフェクトの表示遅延後に、ダメージの表示や与ダメージ処理を実行
        private Action _onDisplayValue = () => {};

        /// <summary>
        ///     コマンドのエフェクトを再生するクラスのコンストラクタ
        /// </summary>
        /// <param name="effectName">使用したいエフェクトのファイル名</param>
        /// <param name="battleUI">設置したいバトルUIコンポーネント</param>
        /// <param name="onDisplayValue">ダメージの表示や与ダメージ処理を実行したい場合、指定してください。</param>
        public SimplePlayEffectLogic(string effectName, BattleUI battleUI, Action onDisplayValue = null)
        {
            _battleUI = battleUI;
            
            // A null argument keeps the no-op default, so _ShowParticleEffect can invoke the
            // action without a null check.
            if (onDisplayValue != null)
            {
                _onDisplayValue = onDisplayValue;
            }

            // 再生したいエフェクトのオブジェクトを取得
            _effectPrefab = ResourceManager.Instance.LoadFromLocal<GameObject>(@"Prefabs/BattleScene/Effect/SimplePlay/" + effectName);

            // エフェクトの設置位置として、バトルUIのOverlayParentを取得
            _parentTransform = _battleUI.GetOverlayContainerRectTransform().transform;
        }
        
        /// <summary>
        ///     パーティクルエフェクトを指定した座標に出すメソッド、第二引数のonFinishedはパーティクルが消滅するタイミングで呼ばれる。
        /// </summary>
        /// <param name="targetPosition">エフェクトの設置位置</param>
        public void ShowParticleEffect(Vector3 targetPosition = default(Vector3), Action onFinished = null)
        {
            if (onFinished == null)
            {
                // Substituting a no-op lets the subscription callback invoke onFinished
                // unconditionally.
                onFinished = () => { };
            }
            // Each call spawns its own instance from the shared prefab, so overlapping calls each
            // get their own effect and their own completion callback.
            Observable
                .FromCoroutine(() => _ShowParticleEffect(targetPosition))
                .Subscribe(_ =>
                {
                    onFinished();
                });
        }
        
        /// <summary>
        ///     アニメーターエフェクトを指定した座標に出力するメソッド
        /// </summary>
        /// <param name="animationName">出力したいアニメーターエフェクトのリソースネーム</param>
        /// <param name="targetPosition">座標</param>
        /// <param name="onFinished">終了処理</param>
        public void ShowAnimatorEffect(string animationName, Vector3 targetPosition = default(Vector3), Action<string> onAnimationUpdate = null, Action onFinished = null)
        {
            if (onAnimationUpdate == null)
            {
                // The no-op default means AnimatorHandler.Play always receives a non-null update
                // callback.
                onAnimationUpdate = (string A) => { };
            }

            if (onFinished == null)
            {
                onFinished = () => { };
            }
            
            Observable
                .FromCoroutine(() => _ShowAnimatorEffect(targetPosition, animationName, onAnimationUpdate) )
                .Subscribe(_ =>
                {
                    onFinished();
                });
        }
        
        /// <summary>
        ///     パーティクルエフェクトを出すコルーチン
        /// </summary>
        private IEnumerator _ShowParticleEffect(Vector3 targetPosition)
        {
            // パーティクルエフェクトの設置
            var effectTransform = CommonUITools.SpawnPrefab<Transform>(_effectPrefab, _parentTransform);
            // The position is assigned after parenting, so targetPosition is a world-space
            // position.
            effectTransform.position = targetPosition;
            
            // パーティクルエフェクトから設定されているダメージ表示までの遅延が置いて表示する
            var effectPlayInfo = effectTransform.GetComponent<EffectPlayInfo>();
            // A prefab without EffectPlayInfo gets no delay, so the display-value action runs in
            // the same frame as the spawn.
            if (effectPlayInfo != null)
            {
                yield return new WaitForSeconds(effectPlayInfo.DisplayValueDelay);
            }
            
            // This runs once per spawned effect, after the delay and before the wait for the
            // effect to disappear.
            _onDisplayValue();
            
            // 演出が終わるまで待つ
            while (effectTransform != null)
            {
                // The loop polls once per frame and relies on Unity's overloaded null check, so it
                // ends only after the spawned object has been destroyed.
                yield return null;
            }
        }

        /// <summary>
        /// Unlike the particle path, this coroutine never calls the display-value action; it
        /// finishes only through the handler's completion callback.
        /// </summary>
        private IEnumerator _ShowAnimatorEffect( Vector3 targetPosition,string animationName, Action<string> onAnimationUpdate = null)
        {
            // パーティクルエフェクトの設置
            var effectTransform = CommonUITools.SpawnPrefab<Transform>(_effectPrefab, _parentTransform);
            effectTransform.position = targetPosition;
            
            // The completion lambda captures this local, which is how the callback signals the
            // polling loop below.
            bool isAnimationEnd = false;
            
            // エフェクトアニメーションに必要なコンポーネント
            var animatorHandler = effectTransform.GetComponent<AnimatorHandler>();
            if (animatorHandler != null)
            {
                // The completion callback destroys the spawned object before raising the flag, so
                // the effect is gone by the time onFinished runs.
                animatorHandler.Play(animationName,onAnimationUpdate, () =>
                {
                    UnityEngine.Object.Destroy(effectTransform.gameObject);
                    isAnimationEnd = true;
                });
            }
            else
            {
                // The name is read before Destroy so it can still be included in the exception
                // message.
                var objectName = effectTransform.name;
                isAnimationEnd = true;
                // The object is destroyed before throwing so that no spawned effect without an
                // animator is left in the overlay.
                UnityEngine.Object.Destroy(effectTransform.gameObject);
                throw new Exception("AnimatorHandler is required: " + objectName);
            }
            while (!isAnimationEnd)
            {
                yield return null;
            }
        }
    }
}
