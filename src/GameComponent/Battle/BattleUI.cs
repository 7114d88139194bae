/*
 * Acts as the battle scene's single access point to its UI controllers and overlay canvases. Unity
 * fills the serialized references from the scene. Initialize then builds a fresh
 * BattleServiceManager and RecordKeeper and initializes most controllers in a fixed sequence,
 * handing many of them the BattleInfo and this object so they can reach one another later through
 * the Get methods. The getters return the serialized references as they are, with no lookup or
 * null check. ForceGoResult only raises a forced win or lose flag on the scene's BattleInfo.
 */
using UnityEngine;
using System.Collections.Generic;

using M = Mana.Model;
using Mana.Library;

using Mana.Model;
using Mana.Model.Battle;

using Mana.Service.Battle.Manager;

using BattleCon = Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.Helper;

using C = Mana.GameComponent.Common.Controller;

using ModalWindow = Mana.GameComponent.Common.UI.Modal;
using U = UnityEngine.UI;
using Mana.GameComponent.Battle.Record;
using Mana.GameComponent.Mission.Controller;

using Common = Mana.GameComponent.Common;

namespace Mana.GameComponent.Battle {
	/// <summary>
	/// SceneSingleton gives one instance per scene. The effect commands receive this object and
	/// reach controllers only through its Get methods.
	/// </summary>
	public class BattleUI : SceneSingleton<BattleUI>
	{
		/// <summary>
		/// These controller references are set in the Unity inspector. If a controller that
		/// Initialize calls is left unassigned, its reference stays null and Initialize throws when
		/// it reaches that controller's call.
		/// </summary>
		[SerializeField] private BattleCon.BackgroundController _backgroundController;
		[SerializeField] private BattleCon.BattleResultController _battleResultController;
		[SerializeField] private BattleCon.BattleOpeningController _openingController;
		/// <summary>
		/// The camera, fade and deck controllers are exposed through getters but are not
		/// initialized by Initialize.
		/// </summary>
		[SerializeField] private BattleCon.CameraController _cameraController;
		[SerializeField] private BattleCon.ChatController _chatController;
		[SerializeField] private Common.Controller.EffectController _effectController;
		[SerializeField] private BattleCon.EffectPositionController _effectPositionController;
		[SerializeField] private BattleCon.FadeController _fadeController;
		[SerializeField] private BattleCon.FieldCardController _fieldCardController;
		[SerializeField] private BattleCon.GuardianController _guardianController;
		[SerializeField] private BattleCon.GuardianPowerController _guardianPowerController;
		[SerializeField] private BattleCon.HandCardController _handCardController;
		[SerializeField] private BattleCon.LifeController _lifeController;
		[SerializeField] private BattleCon.ManaController _manaController;
		[SerializeField] private MissionAchievementController _missionAchievementController;
		[SerializeField] private BattleCon.MulliganController _mulliganController;
		[SerializeField] private BattleCon.NotificationController _notificationController;
		[SerializeField] private BattleCon.TerrainCardController _terrainCardController;
		[SerializeField] private BattleCon.ToolGuideController _toolGuideController;
		[SerializeField] private BattleCon.TurnController _turnController;
		[SerializeField] private SpellBallHelper _spellBallHelper;
		[SerializeField] private BattleCon.MenuController _menuController;
		[SerializeField] private Mana.GameComponent.Battle.Controller.BattleTutorialController _tutorialController;
		[SerializeField] private BattleCon.OpponentActionController _opponentActionController;
		[SerializeField] private BattleCon.DeckController _deckController;
		[SerializeField] private BattleCon.BattleLogController _battleLogController;
		[SerializeField] private NetworkAlertController _networkAlertController;
		[SerializeField] private Mana.GameComponent.Common.UI.Modal.ModalWindowManager _modalWindowManager;
		[SerializeField] private BattleCon.ChoiceTargetController _choiceTargetController;
		[SerializeField] private InductionModalController _inductionModalController;
		[SerializeField] private MissionProgressModalController _missionProgressModalController;

		/// <summary>
		/// These three overlay RectTransforms are only exposed through getters; this class never
		/// reads them itself.
		/// </summary>
		[SerializeField] private RectTransform _overlayContainerRectTransform;
		[SerializeField] private RectTransform _innerBattleOverlayCanvasRectTransform;
		[SerializeField] private RectTransform _overlayCanvasRectTransform;

		/// <summary>
		/// Replaced with a new, initialized instance on every Initialize call, and null before the
		/// first call.
		/// </summary>
		public BattleServiceManager ServiceManager { get; private set; }

		/// <summary>
		/// Recreated on every Initialize, so any earlier record is dropped; it is null until
		/// Initialize runs.
		/// </summary>
		public RecordKeeper RecordKeeper { get; private set; }
	
		/// <summary>
		/// Order matters here. ServiceManager and RecordKeeper are assigned before any controller's
		/// Initialize receives this, so controllers that read them during setup find them set. The
		/// OnTurnStart hookup comes last, after both the turn controller and the life controller
		/// are initialized.
		/// </summary>
		public void Initialize(BattleInfo battleInfo, List<BattleUser> battleUserList)
		{
            // Fetched once from the scene singleton and passed only to the chat controller.
            BattleCon.BattleSceneController battleSceneController = Common.SceneSingleton<BattleCon.BattleSceneController>.Instance;

			// The drop-target helper is created once and shared by the hand card controller and
			// the guardian power controller, together with the serialized _spellBallHelper, so
			// both work through the same instances. The choice helper goes only to the choice
			// target controller.
			var showDropTargetCandidateHelper = new ShowDropTargetCandidateHelper(this);
			var showChoiceTargetCandidateHelper = new ShowChoiceTargetCandidateHelper(this);
            
			ServiceManager = new BattleServiceManager();
			ServiceManager.Initialize();

			RecordKeeper = new RecordKeeper(string.Empty, null);

			_backgroundController.Initialize(battleInfo, this);
			_chatController.Initialize(battleInfo, this, battleSceneController);
			_openingController.Initialize(battleInfo, this);
			_battleResultController.Initialize(battleInfo, this);

			_handCardController.Initialize(battleInfo, this, showDropTargetCandidateHelper, _spellBallHelper);

			_fieldCardController.Initialize(battleInfo, this);
			_terrainCardController.Initialize(battleInfo, this);
			_manaController.Initialize(battleInfo);
			_missionAchievementController.Initialize();
			_guardianController.Initialize(battleInfo, this);

			_toolGuideController.Initialize(battleInfo, this);

			_turnController.Initialize(battleInfo, this);
			_mulliganController.Initialize(battleInfo, this);
			
			_guardianPowerController.Initialize(battleInfo, this, showDropTargetCandidateHelper, _spellBallHelper);
			_notificationController.Initialize(battleInfo);
			_lifeController.Inititalize(battleInfo, this);
			// Unlike its neighbours, the effect controller takes the ResourceManager singleton
			// instead of BattleInfo.
			_effectController.Initialize(TeldaRel.Singleton<Mana.Resource.ResourceManager>.Instance);
			_effectPositionController.Initialize(battleInfo);
			_menuController.Initialize(battleInfo, this);
			_tutorialController.Initialize(battleInfo, this);
			_opponentActionController.Initialize(battleInfo, this);
			_battleLogController.Initialize();
			_modalWindowManager.Initialize();
            _networkAlertController.Initialize(battleInfo, this);
			_choiceTargetController.Initialize(battleInfo, showChoiceTargetCandidateHelper, this);
			_inductionModalController.Initialize();
			_missionProgressModalController.Initialize();

			// Each Initialize call adds another subscription, so calling it twice on the same
			// object makes CheckAndStopCurrentBGM run twice per turn start.
			_turnController.OnTurnStart += _lifeController.CheckAndStopCurrentBGM;
		}

		/// <summary>
		/// Like every getter below, this returns the serialized reference directly, without
		/// initialization or null checks.
		/// </summary>
		public BattleCon.BackgroundController GetBackgroundController() {
			return _backgroundController;
		}

		public BattleCon.BattleOpeningController GetOpeningController() {
			return _openingController;
		}

		public BattleCon.BattleResultController GetBattleResultController() {
			return _battleResultController;
		}

		public BattleCon.CameraController GetCameraController() {
			return _cameraController;
		}

		public BattleCon.ChatController GetChatController() {
			return _chatController;
		}
        
		public BattleCon.FieldCardController GetFieldCardController() {
			return _fieldCardController;
		}

		public BattleCon.TerrainCardController GetTerrainCardController() {
			return _terrainCardController;
		}

		public BattleCon.HandCardController GetHandCardController() {
			return _handCardController;
		}

		public BattleCon.GuardianPowerController GetGuardianPowerController() {
			return _guardianPowerController;
		}

		public BattleCon.LifeController GetLifeController() {
			return _lifeController;
		}

		public BattleCon.ManaController GetManaController() {
			return _manaController;
		}

		public MissionAchievementController GetMissionAchievementController() {
			return _missionAchievementController;
		}

		public BattleCon.GuardianController GetGuardianController() {
			return _guardianController;
		}

		public BattleCon.NotificationController GetNotificationController() {
			return _notificationController;
		}

		public BattleCon.TurnController GetTurnController() {
			return _turnController;
		}

		public BattleCon.MulliganController GetMulliganController() {
			return _mulliganController;
		}

		public Mana.GameComponent.Common.Controller.EffectController GetEffectController() {
			return _effectController;
		}

		public BattleCon.EffectPositionController GetEffectPositionController() {
			return _effectPositionController;
		}

		public BattleCon.FadeController GetFadeController() {
			return _fadeController;
		}

		public BattleCon.ToolGuideController GetToolGuideController() {
			return _toolGuideController;
		}

		public BattleCon.BattleTutorialController GetTutorialController() {
			return _tutorialController;
		}

		public BattleCon.OpponentActionController GetOpponentActionController() {
			return _opponentActionController;
		}

		public BattleCon.DeckController GetDeckController() {
			return _deckController;
		}

		public BattleCon.MenuController GetMenuController() {
			return _menuController;
		}

		public BattleCon.BattleLogController GetBattleLogController() {
			return _battleLogController;
		}

		public NetworkAlertController GetNetworkAlertController() {
			return _networkAlertController;
		}

		public Mana.GameComponent.Common.UI.Modal.ModalWindowManager GetModalWindowManager() {
			return _modalWindowManager;
		}

		public BattleCon.ChoiceTargetController GetChoiceTargetController() {
			return _choiceTargetController;
		}

		public Mana.GameComponent.Common.Controller.InductionModalController GetInductionModalController() {
			return _inductionModalController;
		}

		public Mana.GameComponent.Common.Controller.MissionProgressModalController GetMissionProgressModalController() {
			return _missionProgressModalController;
		}

		/// <summary>
		/// The overlay getters hand out the RectTransforms themselves, so all callers share and can
		/// modify the same objects.
		/// </summary>
		public RectTransform GetOverlayContainerRectTransform() {
			return _overlayContainerRectTransform;
		}

		public RectTransform GetInnerBattleOverlayCanvasRectTransform() {
			return _innerBattleOverlayCanvasRectTransform;
		}

		public RectTransform GetOverlayCanvasRectTransform() {
			return _overlayCanvasRectTransform;
		}

		// For Debug
		public void ForceGoResult(bool isWon)
		{
			// Only one flag is set per call and the other is left as it was, so calling once with
			// true and once with false leaves both flags true. The BattleInfo is read from the
			// BattleGameInfo scene singleton rather than from anything stored here.
			if (isWon)
			{
				Common.SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo().ForceWinResult = true;
			}
			else
			{
				Common.SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo().ForceLoseResult = true;
			}
		}
	}
}
