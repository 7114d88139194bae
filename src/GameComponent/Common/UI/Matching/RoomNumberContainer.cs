/*
 * Displays the room name for private matching, setting the text before activating its own
 * GameObject.
 */
using Mana.Framework.GameComponent;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Matching
{
	/// <summary>
	/// プライベートマッチングで使う部屋番号に関連したクラス
	/// </summary>
	public class RoomNumberContainer : GameBehaviour
	{
		[SerializeField]
		private Text _roomNameText;

		/// <summary>
		/// 自身を表示する
		/// </summary>
		public void Show(string roomName)
		{
			_roomNameText.text = roomName;

			CachedGameObject.SetActive(true);
		}

	}
}
