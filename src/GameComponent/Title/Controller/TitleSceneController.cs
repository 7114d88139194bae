/*
 * Sets up the title scene. Initialize creates the profile repository, reads the scene parameter
 * once and then initializes the purchase, transition and device-migration controllers in that
 * order. The transition controller gets this controller and the parameter, and shows its first
 * state based on the tutorial flag.
 */
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common.Sound;
using Mana.Model.SceneParameter;
using Mana.Repository.PlayerData;
using UnityEngine;
namespace Mana.GameComponent.Title.Controller
{
	public class TitleSceneController : SceneSingleton<TitleSceneController>
	{
		[SerializeField]
		private PowerGemPurchaseController _purchaseController;
		[SerializeField]
		private TitleTransitionController _transitionController;
		[SerializeField]
		private DeviceMigrateController _deviceMigrateController;
		[SerializeField]
		private bool _isPlatformActiveForTitle;
		public bool IsPlatformActiveForTitle
		{
			get
			{
				return this._isPlatformActiveForTitle;
			}
		}
		public UserProfileRepository UserProfileRepository
		{
			get;
			private set;
		}
		public PowerGemPurchaseController PurchaseController
		{
			get
			{
				return this._purchaseController;
			}
		}
		public void Initialize()
		{
			this.UserProfileRepository = new UserProfileRepository();
			// The parameter is fetched and destroyed here, so this is its only read; both
			// transition calls below use this one copy.
			TitleSceneParam andDestroyParam = SceneSwitcher.GetAndDestroyParam<TitleSceneParam>();
			this._purchaseController.Initialize();
			// The purchase controller is initialized before the transition controller receives
			// this controller, which exposes it through PurchaseController.
			this._transitionController.Initialize(this, andDestroyParam);
			this._transitionController.ShowInit(andDestroyParam.IsTutorial);
			this._deviceMigrateController.Initialize(false);
		}
	}
}
