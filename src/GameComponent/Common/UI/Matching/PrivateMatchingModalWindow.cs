/*
 * Private-room matching window, like the standard one but also showing the room name. Its back-key
 * setup runs the base registration and then turns back-key handling on.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Matching
{
	/// <summary>
	/// プライベートマッチング画面（部屋番号を出す都合上 CommonMatching から分離）
	/// </summary>
	public class PrivateMatchingModalWindow : MatchingModalWindow
	{
		// property
		[SerializeField]
		protected RoomNumberContainer _roomNumberContainer;

		/// <summary>
		/// プライベートマッチング画面を出す
		/// </summary>
		public void ShowPrivateMatching(string roomName)
		{
			_HideAllContents();

			// Deactivated first; _roomNumberContainer.Show below sets the room text and activates
			// it again.
			_roomNumberContainer.CachedGameObject.SetActive(false);
			_matching.SetActive(true);
			_searchingButtonArea.SetActive(true);
			_roomNumberContainer.Show(roomName);
			_matchingTipsContainer.UpdateTips();

			Show();
		}

		// バックキーの有効化メソッド
		protected override void SetBackKeyAfterOpen()
		{
			base.SetBackKeyAfterOpen();
			GameSingleton<BackKeyManager>.Instance.SetBackKeyEnabledByFunction(true);
		}
	}
}
