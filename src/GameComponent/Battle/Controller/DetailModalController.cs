/*
 * Drives a modal GameObject set in the inspector: it toggles the modal's active state, caches its
 * Transform on the first request, and places it by local position.
 */
using UnityEngine;

namespace Mana.GameComponent.Battle.Controller
{
	/// <summary>
	/// スペシャルコマンドのモーダルViewのController
	/// </summary>
	public class DetailModalController : MonoBehaviour
	{
		[SerializeField]
		private GameObject _detailModalGameObject;

		private Transform _detailModalTransform;

		public void SetTitle(string title)
		{
		}

		public void SetDescription(string description)
		{
		}

		public void EnableModal(bool isEnable)
		{
			_detailModalGameObject.SetActive(isEnable);
		}

		public Transform GetModalTransform()
		{
			if (_detailModalTransform == null)
			{
				_detailModalTransform = _detailModalGameObject.transform;
			}

			return _detailModalTransform;
		}

		public void SetModalLocalPosition(Vector2 position)
		{
			// z is fixed at 0, so only the x and y of the Vector2 are used, relative to the
			// parent.
			GetModalTransform().localPosition = new Vector3(position.x, position.y, 0.0f);
		}

	}
}
