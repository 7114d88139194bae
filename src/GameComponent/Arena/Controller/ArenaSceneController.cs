/*
 * Sets up the arena scene. It initializes the modal window manager before the transition
 * controller that receives it, then passes the scene parameter to the transition controller's
 * initial view. Finally it asks the transaction manager proxy to show its data-update dialog if
 * one is required.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.SceneParameter;
using UnityEngine;

namespace Mana.GameComponent.Arena.Controller
{
	/// <summary>
	/// 闘技場シーンコントローラー
	/// </summary>
	
	public class ArenaSceneController : SceneSingleton<ArenaSceneController>
	{
		[SerializeField]
		private ArenaTransitionController _transitionController;

		[SerializeField]
		private ModalWindowManager _modalWindowManager;

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Initialize()
		{
			_modalWindowManager.Initialize();
			//遷移コントローラー初期化
			_transitionController.Initialize(this, _modalWindowManager);
			var param = SceneSwitcher.GetAndDestroyParam<ArenaSceneParam>();
			_transitionController.ShowInit(param);
			GameSingleton<TransactionManagerProxy>.Instance.ShowDialogIfRequiredUpdateData();
		}
	}
}
