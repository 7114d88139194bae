/*
 * Spawns one battle background prefab under this container by id, replacing any earlier one, and
 * shows or hides the whole container.
 */
using Mana;
using Mana.Resource;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.Background
{
	public class BackgroundContainer : GameBehaviour {

		private GameObject _backgroundGameObject;

		public void Initialize(uint backgroundId)
		{
			// Initialize can be called again with a new id; the old instance is destroyed first so
			// only one background remains.
			if (_backgroundGameObject != null)
			{
				Destroy(_backgroundGameObject);
			}

			// 0はクエスト画面と戦闘を通しで遷移するような仕様で、戦闘中に背景の変化がない
			// Configで定義したデフォルトの背景を表示する
			uint id = backgroundId != 0 
				? backgroundId
				: Model.Config.DEFAULT_BATTLE_BACKGROUND_ID;
			_backgroundGameObject = GameComponent.Common.UI.CommonUITools.SpawnPrefab(
				ResourceManager.Instance.LoadPrefab(ResourceManager.PrefabType.Background, id),
				CachedTransform
			);
		}

		public void Show()
		{
			CachedGameObject.SetActive(true);
		}

		public void Hide()
		{
			CachedGameObject.SetActive(false);
		}
	}
}
