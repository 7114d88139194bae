/*
 * Plays effect animations in front of the battle view and keeps a pool of animation instances for
 * each prefab name. Play reuses the first pooled instance of that name that is not busy. Otherwise
 * it builds a new root object under the front view transform, spawns the named prefab into it and
 * adds the new instance to that name's pool. Position and scale are applied on every play, whether
 * the instance is new or reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Mana.Model.Battle;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Battle.Controller {
	public class SpriteStudioController : GameBehaviour {
		[SerializeField]
		private Transform _effectFrontViewTransform;

		private Dictionary<string, GameObject> _effectFrontPrefabDictionary = new Dictionary<string, GameObject>();
		private Dictionary<string, List<SSAnimation>> _effectFrontDictionary = new Dictionary<string, List<SSAnimation>>();

		/// <summary>
		/// The prefab table is keyed by each prefab's object name, the same string Play looks up;
		/// two prefabs with one name would make ToDictionary throw ArgumentException.
		/// </summary>
		public void Initialize(BattleInfo battleInfo) {
			var prefabList = new List<GameObject>();
			_effectFrontPrefabDictionary = prefabList.ToDictionary(prefab => prefab.name);
		}

		/// <summary>
		/// Plays at the world origin with unit scale.
		/// </summary>
		public void Play(string prefabName, string animationName, bool isDestroy = true, Action callback = null, bool isLoop = false) {
			this.Play(prefabName, animationName, Vector3.zero, Vector3.one, isDestroy, callback, isLoop);
		}

		public void Play(string prefabName, string animationName, Vector3 position, Vector3 scale, bool isDestroy = true, Action callback = null , bool isLoop = false) {
			SSAnimation ss = null;
			if(_effectFrontDictionary.ContainsKey(prefabName)) {
				var list = _effectFrontDictionary[prefabName];
				foreach(var animation in list) {
					if(!animation.IsBusy) {
						ss = animation;
						break;
					}
				}
			}

			if(ss == null) {
				var root = new GameObject(prefabName);
				ss = root.AddComponent<SSAnimation>();
				root.transform.SetParent(_effectFrontViewTransform);
				root.transform.localScale = Vector3.one;

				// Indexing throws KeyNotFoundException when no prefab carries this name.
				var prefab = _effectFrontPrefabDictionary[prefabName];
				var animationRoot = CommonUITools.SpawnPrefab<Script_SpriteStudio_PartsRoot>(prefab, root.transform, true);
				ss.SetAnimationRoot(animationRoot);

				List<SSAnimation> list;
				if(_effectFrontDictionary.ContainsKey(prefabName)) {
					list = _effectFrontDictionary[prefabName];
				} else {
					list = new List<SSAnimation>();
					_effectFrontDictionary.Add(prefabName , list);
				}

				list.Add(ss);
			}

			// Sets the world position rather than the local one, while scale is set as local
			// scale.
			ss.CachedTransform.position = position;
			ss.CachedTransform.localScale = scale;
			ss.Play(animationName, callback, isDestroy, isLoop);
		}
	}
}
