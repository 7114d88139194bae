/*
 * Test scene behaviour that loads the common sound-effect bank on start. Each UnlockAnimation call
 * destroys any world button it spawned earlier, spawns a fresh one from the prefab into the
 * container and plays its Unlock animation.
 */
using UnityEngine;
using UniRx;

using Mana.Scene;
using Mana.Framework.GameComponent;
using Mana.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Story.UI.WorldSelect;

namespace Mana.Scene
{
	public class TestUnlockWorldRoot : Mana.GameComponent.GameBehaviour
	{
		[SerializeField] private GameObject _worldButtonPrefab;
		[SerializeField] private Transform _worldElementContainerTransform;

		WorldButton _worldButton;

		void Start()
		{
			// LoadBank runs inside the SelectMany selector, so it is called only when Subscribe is
			// reached; the handler ignores the result.
			Observable.Return(Unit.Default)
				.SelectMany(_ =>
				{
					return GameAudioManager.Instance.LoadBank(GameAudioManager.BankType.SE_Common.ToString());
				}).Subscribe(_ =>
					{
					}
				);
		}

		public void UnlockAnimation()
		{
			if (_worldButton != null)
			{
				Destroy(_worldButton.CachedGameObject);
			}
			_worldButton = CommonUITools.SpawnPrefab<WorldButton>(_worldButtonPrefab, _worldElementContainerTransform);

			_worldButton.PlayButtonAnimation("Unlock");
		}
	}
}
