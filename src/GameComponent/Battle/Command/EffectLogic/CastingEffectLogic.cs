/*
 * Loads a casting effect prefab by name at construction. Each ShowEffect call spawns it under the
 * battle UI overlay at the given position, then calls onFinished once the spawned object has been
 * destroyed.
 */
using Mana.GameComponent.Common.UI;
using Mana.Resource;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.EffectLogic
{
	public class CastingEffectLogic
	{
		private GameObject _effectPrefab;
		private Transform _parentTransform;
		private BattleUI _battleUI;

		public CastingEffectLogic(string effectName, BattleUI battleUI)
		{
			_battleUI = battleUI;
			_effectPrefab = ResourceManager.Instance.LoadFromLocal<GameObject>("Prefabs/BattleScene/Effect/CastingEffect/" + effectName);
			_parentTransform = _battleUI.GetOverlayContainerRectTransform().transform; //一番上の階層に出す
		}

		public void ShowEffect(Vector3 sourcePosition, System.Action onFinished)
		{
			//コルーチンを使用したいため、UniRxのFromCoroutineを使用している
			UniRx.Observable.FromCoroutine(() => _ShowEffect(sourcePosition))
				.Subscribe<Unit>((_) =>
				{
					// FromCoroutine emits its single value when the coroutine ends, so this
					// callback runs once for each ShowEffect call.
					onFinished.Invoke();
				});
		}

		private System.Collections.IEnumerator _ShowEffect(Vector3 sourcePosition)
		{
			var effectTransform = CommonUITools.SpawnPrefab<Transform>(_effectPrefab, _parentTransform);
			effectTransform.position = sourcePosition;
			GameObject effectGameObject = effectTransform.gameObject;

			//Effectが削除されるまで待つ
			while(effectGameObject != null)
			{
				// Unity's null check becomes true once the object is destroyed, so this loop ends
				// only when the spawned effect removes itself.
				yield return null;
			}
		}
	}
}
