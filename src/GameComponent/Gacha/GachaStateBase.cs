using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Gacha.Controller;
using Mana.GameComponent.Gacha.UI.Modal;
using Mana.Library;
using static Mana.Model.Config;
using Mana.Model.Gacha;
using Mana.Resource;
using Mana.Scene;
using UnityEngine;
using Mana.Model.PlayerData;
using TeldaRel;

namespace Mana.GameComponent.Gacha
{
	/// <summary>
	/// 基底ガシャ状態
	/// </summary>
	public class GachaStateBase : ManaState
	{
		protected GachaRoot _gachaRoot;
		protected GachaSceneController _gachaSceneController;

		public GachaSceneController GachaSceneController
		{
			get
			{
				return _gachaSceneController;
			}
		}

		/// <summary>
		/// Requires GachaRoot on the same object and a scene GachaSceneController. Subclasses must
		/// call this before using either.
		/// </summary>
		protected override void _OnInitialize()
		{
			base._OnInitialize();
			_gachaRoot = GetComponent<GachaRoot>();
			_gachaSceneController = SceneSingleton<GachaSceneController>.Instance;
		}

		/// <summary>
		/// The draw confirm's buttons (the paid detail and the result show it): OK draws the times chosen, as the
		/// free page's draw goes to the lot; Cancel closes it; the legal button opens the legal notice.
		/// </summary>
		protected void _OnClickConfirmModalWindow(GachaModalWindow.Button button)
		{
			var confirmModalWindow = _gachaSceneController.GachaConfirmModalWindow;
			switch (button)
			{
			case GachaModalWindow.Button.Ok:
				_gachaSceneController.GachaDetailController.SelectedTimes = confirmModalWindow.ExecutionCount;
				confirmModalWindow.Hide();
				StateMachine.Goto(GachaRoot.State.Lot.ToString());
				break;

			case GachaModalWindow.Button.Cancel:
				confirmModalWindow.Hide();
				break;

			case GachaModalWindow.Button.Leagal:
				_gachaSceneController.ShowLeagalModalWindow();
				break;
			}
		}
	}
}
