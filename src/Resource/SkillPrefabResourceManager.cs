/*
 * Loads the effect prefabs named by one skill-animation record through ResourceManager's async
 * prefab loading, under the SkillEffect type. SetData selects the current record, and each load
 * reads its path from that record at call time. SetData must therefore be called before any load,
 * and it may change right after a load starts without affecting that load. A per-path flag marks
 * loads in flight; a second request for the same path polls once per frame in a coroutine until
 * the first finishes, then runs its own load. CacheAsyncAll starts and subscribes to loads of all
 * seven prefab kinds, discarding the results.
 */
using System;
using System.Collections;

using UnityEngine;

using UniRx;

using Mana.Model;
using Mana.Model.Card;
using Mana.Model.Battle.Skill;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;
using System.Collections.Generic;

namespace Mana.Resource
{
	public class SkillPrefabResourceManager
	{	
		public SkillPrefabResourceManager(ResourceManager resourceManager)
		{
			_resourceManager			= resourceManager;
			_skillAnimationRepository	= new SkillAnimationRepository();
			_prefabLoadingProgress		= new Dictionary<string, bool>();
		}

		public enum PrefabType
		{
			Trigger,
			CutIn,
			Launch,
			Shot,
			Hit,
			ReturnShot,
			ReturnHit
		}

		public void SetData(SkillAnimationModel skillAnimationModel)
		{
			_skillAnimationModel = skillAnimationModel;
		}

		public void SetData(uint skillAnimationId)
		{
			var model = this._skillAnimationRepository.CreateById(skillAnimationId);
			MANA_ASSERT.IsNotNull(model, string.Format("SkillAnimationID: {0}に対応するマスタデータがありません", skillAnimationId));
			SetData(model);
		}

		public void CacheAsyncAll(CardInfo cardInfo)
		{
			// For each skill, every valid aura, sub-skill and pre-activate animation id is made
			// current in turn and all its prefabs are requested. Each request reads its path
			// before the next SetData, so running loads keep their own paths as the current record
			// changes.
			cardInfo.SkillList.ForEach(battleSkill =>
			{
				//オーラアニメーション
				if (battleSkill.HasValidAuraAnimationID())
				{
					SetData(battleSkill.auraAnimationID);
					CacheAsyncAll();
				}

				// サブスキル（常駐) でのAnimationIDを使用したアニメーション対応
				battleSkill.subSkillList.ForEach(subSkill =>
				{
					if (subSkill.HasValidAnimationID())
					{
						SetData(subSkill.animationID);
						CacheAsyncAll();
					}

					if (subSkill.HasValidPreActivatePassiveAbilityAnimationID())
					{
						SetData(subSkill.preActivatePassiveAbilityAnimationID);
						CacheAsyncAll();
					}
				});
			});
		}

		public void CacheAsyncAll()
		{
			var values = Enum.GetValues(typeof(PrefabType));
			for (var i = 0; i < values.Length; i++)
			{
				// allowNull is true, so missing prefabs do not assert; subscribing is what starts
				// each load.
				LoadAsync((PrefabType)values.GetValue(i), true).Subscribe(_ =>{});
			}
		}

		public IObservable<GameObject> LoadAsync(PrefabType prefabType, bool allowNull = false)
		{
			var path = _GetPrefabPath(prefabType);
			if (_prefabLoadingProgress.ContainsKey(path) && _prefabLoadingProgress[path])
			{
				// The wait-then-load observable is built now, so its ResourceManager cache check
				// happens at this call rather than after the wait ends.
				return Observable.FromCoroutine(()=>_WaitLoading(path)).SelectMany(_LoadAsync(path, allowNull));
			}
			_prefabLoadingProgress[path] = true;
			return _LoadAsync(path, allowNull);
		}

		private IObservable<GameObject> _LoadAsync(string path, bool allowNull = false)
		{
			if (string.IsNullOrEmpty(path))
			{
				// Empty paths, which include null fields turned into empty strings, emit a single
				// null without loading; this also clears the flag that LoadAsync set.
				_prefabLoadingProgress[path] = false;
				return Observable.Return( (GameObject)null );
			}

			return _resourceManager.LoadAsyncPrefab(ResourceManager.PrefabType.SkillEffect, path, allowNull).Do(_=>
			{
				// The flag clears when a value is emitted or when the load ends in an error.
				_prefabLoadingProgress[path] = false;
			}, _=>
			{
				_prefabLoadingProgress[path] = false;
			});
		}

		public IObservable<bool> Exists(PrefabType prefabType)
		{
			// Loads with allowNull true and reports whether a prefab came back; an empty path
			// yields false.
			return LoadAsync(prefabType, true).Select(prefab => prefab != null);
		}

		private IEnumerator _WaitLoading(string path)
		{
			// Returns at once for a path that has never been requested.
			if (!_prefabLoadingProgress.ContainsKey(path))
			{
				yield break;
			}
			// Yields one frame at a time until _LoadAsync's side effect clears the flag.
			while (_prefabLoadingProgress[path])
			{
				yield return null;
			}
		}

		private string _GetPrefabPath(PrefabType prefabType)
		{
			string path;
			switch (prefabType)
			{
				case PrefabType.Trigger:
					path = _skillAnimationModel.Trigger;
					break;
				case PrefabType.CutIn:
					path = _skillAnimationModel.CutIn;
					break;
				case PrefabType.Launch:
					path = _skillAnimationModel.Launch;
					break;
				case PrefabType.Shot:
					path = _skillAnimationModel.Shot;
					break;
				case PrefabType.Hit:
					path = _skillAnimationModel.Hit;
					break;
				case PrefabType.ReturnShot:
					path = _skillAnimationModel.ReturnShot;
					break;
				case PrefabType.ReturnHit:
					path = _skillAnimationModel.ReturnHit;
					break;
				default:
					throw new NotImplementedException("Unknown prefabType:" + prefabType);
			}

			// A missing path becomes empty so that _LoadAsync's empty-path branch handles it.
			if (path == null)
			{
				path = string.Empty;
			}

			return path;
		}

		private readonly ResourceManager		        _resourceManager;
		private          SkillAnimationModel	        _skillAnimationModel;
		private readonly SkillAnimationRepository	    _skillAnimationRepository;
		/// <summary>
		/// True while a load for that path is running; keyed by the path string itself.
		/// </summary>
		private readonly Dictionary<string,bool>        _prefabLoadingProgress;
	}
}
