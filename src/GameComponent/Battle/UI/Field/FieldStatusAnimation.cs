/*
 * Plays the start, loop and end effects of one status on a field card. Prefab paths come from
 * StatusAnimationModel, each prefab is loaded from the status-effect prefabs, and it is spawned
 * under the card's contents. Each spawned object is cached by its path so the Delete methods can
 * destroy it. A one-shot callback set with SetOnPlayLoopEffect runs the first time the loop is
 * played or the start effect is deleted, and is then cleared.
 */
using Mana.GameComponent.Battle.BattleAnimation;
using Mana.GameComponent.Common.UI;
using Mana.Model.MasterData;
using Mana.Resource;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.Field
{
    public class FieldStatusAnimation
    {
        public event Action onPlayLoopEffect;

        // ステータスアニメーション一覧
        private Dictionary<string, GameObject> _effectGameObjectCache = new Dictionary<string, GameObject>();

        private FieldCard _fieldCard;
        private StatusAnimationModel _statusAnimationModel;

        //ループアニメーション開始時（再生前）に実行する必要のある処理。
        //アニメーション終了時間を指定してコールバックを設定する時に使用する。
        private Action _onPlayLoopEffect;

        public FieldStatusAnimation(FieldCard fieldCard, StatusAnimationModel statusAnimationModel)
        {
            _fieldCard = fieldCard;
            _statusAnimationModel = statusAnimationModel;
            // The constructor subscribes the private handler, so onPlayLoopEffect always has at
            // least one subscriber when PlayLoopEffect or DeleteStartEffect invoke it.
            onPlayLoopEffect += _OnPlayLoopEffect;
        }

        public void SetOnPlayLoopEffect(Action action)
        {
            _onPlayLoopEffect = action;
        }

        public void PlayStartEffect()
        {
            string effectName = _statusAnimationModel.Start;
            _Play(effectName);
        }

        public void PlayLoopEffect()
        {
            onPlayLoopEffect();
            string effectName = _statusAnimationModel.Loop;
            _Play(effectName);
        }

        public void PlayEndEffect()
        {
            string effectName = _statusAnimationModel.End;
            _Play(effectName);
        }

        public void DeleteStartEffect()
        {
            _DeleteEffect(_statusAnimationModel.Start);
            onPlayLoopEffect();
        }

        public void DeleteLoopEffect()
        {
            _DeleteEffect(_statusAnimationModel.Loop);
        }

        public void PlayFieldCardAnimation(string animationName)
        {
            _fieldCard.PlayAnimation(animationName);
        }

        /// <summary>
        /// One-shot callback. For example, after SetOnPlayLoopEffect(a), DeleteStartEffect runs a
        /// and clears it, so a later PlayLoopEffect does not run a again.
        /// </summary>
        private void _OnPlayLoopEffect()
        {
            if (_onPlayLoopEffect != null)
            {
                _onPlayLoopEffect();
                _onPlayLoopEffect = null;
            }
        }

        private void _Play(string prefabPath)
        {
            var prefab = _Load(prefabPath);
            var animHandler = CommonUITools.SpawnPrefab<StatusAnimatorHandler>(prefab, _fieldCard.CardContentsTransform, true);
            // When playback completes, the spawned object destroys itself. Its cache entry stays
            // and afterwards compares equal to null under Unity's == operator.
            animHandler.Play(prefab.name, null, this, () => { UnityEngine.Object.Destroy(animHandler.CachedGameObject); });
            // Only the latest instance per path is recorded, so playing the same path again
            // replaces the earlier entry.
            _effectGameObjectCache[prefabPath] = animHandler.CachedGameObject;
        }

        private void _DeleteEffect(string prefabPath)
        {
            if (!_effectGameObjectCache.ContainsKey(prefabPath))
            {
                return;
            }

            // An effect that has already destroyed itself is skipped, and its key stays in the
            // cache.
            if (_effectGameObjectCache[prefabPath] == null)
            {
                return;
            }

            UnityEngine.Object.Destroy(_effectGameObjectCache[prefabPath]);
            _effectGameObjectCache.Remove(prefabPath);
        }

        private GameObject _Load(string filePath)
        {
            var prefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(ResourceManager.PrefabType.StatusEffect, filePath, false);
            // A missing prefab fails this assertion, and the message names the path that was
            // requested.
            MANA_ASSERT.IsNotNull(prefab, filePath + " is not found");

            return prefab;
        }
    }
}
