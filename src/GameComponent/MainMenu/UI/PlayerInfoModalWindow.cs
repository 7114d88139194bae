/*
 * Fills a modal with the current player's name, ID, title, rank-match win total, best rank in the
 * current rank match and up to one slot per guardian, with guardians ordered by wins. It also lets
 * the player pick a new title through a pulldown sub-modal. Initialize must run before Show or the
 * title button, because it stores the canvas transform and service manager they use. The profile
 * is read again on Show and after each title change, so the pulldown offers the latest titles.
 * Sub-modals shown through ShowSubModal go on a stack, and HideSubModal hides the one pushed last.
 */
using UnityEngine;
using Mana.GameComponent.Common.UI;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using TeldaRel.Transaction;
using UniRx;
using Mana.GameComponent.Common;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.Framework.Exception;
using Mana.Model.Profile;
using Mana.Service.MainMenu.Manager;
using Mana.Service;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Repository.MasterData;
using Mana.Resource;

namespace Mana.GameComponent.MainMenu.UI {
	public class PlayerInfoModalWindow : ModalWindow {
		[SerializeField]
		private GameObject _changePlayerTitleNameModalPrefab;
		[SerializeField]
		private Text _userNameText;
		[SerializeField]
		private Text _userTitleNameText;
		[SerializeField]
		private Text _userIDText;
		[SerializeField]
		private Text _totalWinLoseNumText;
		[SerializeField]
		private Text _maxRankText;
		[SerializeField]
		private RawImage _maxRankIconImage;
		[SerializeField]
		private Text _maxRankingText;
		[SerializeField]
		private Text _maxRateText;
		[SerializeField]
		private GameObject _bestRankingSectionGameObject;
		[SerializeField]
		private GameObject _bestRateSectionGameObject;
		[SerializeField]
		private List<Text> _guardianNameTextList;
		[SerializeField]
		private List<Text> _guardianRubyNameTextList;
		[SerializeField]
		private List<Text> _guardianWinLoseNumTextList;
		[SerializeField]
		private List<RawImage> _guardianIconImageList;
		[SerializeField]
		private GameObject _noGuardianTextObject;


		private PulldownYesOrNoModalWindow _changePlayerTitleNameModal;
		private PulldownYesOrNoModalWindow _changeLanguageModal;
		private Transform _screenModalCanvasTransform;
		/// <summary>
		/// Holds sub-modals in the order they were shown; popping it while empty throws
		/// InvalidOperationException.
		/// </summary>
		private readonly Stack<ModalWindow> _subModalWindowStack = new Stack<ModalWindow> ();
		private Mana.Model.Profile.UserProfile _currentUserProfile;
		private MainMenuServiceManager _serviceManager;

		public void Initialize(
			Transform screenModalCanvasTransform,
			MainMenuServiceManager serviceManager
		) {
			_screenModalCanvasTransform = screenModalCanvasTransform;
			_serviceManager = serviceManager;
			_currentUserProfile = _serviceManager.UserProfileService.CreateCurrentUserProfile ();
			_userNameText.text = _currentUserProfile.UserProfileModel.UserName;
			// The localization key set on the Text's TextLocalization component serves as a
			// template, and the user ID fills it.
			_userIDText.text = LocalizationManager.Instance.GetText (_userIDText.GetComponent<TextLocalization> ().LocalizationKey, _currentUserProfile.UserProfileModel.SakashoUserId);
			_userTitleNameText.text = _currentUserProfile.CurrentTitleModel.Name;
			var currentStatistics = serviceManager.UserBattleStatisticsService.CreateUserBattleStatisticsInfo ();
			// The same key-as-template approach fills the total-win label with the rank-match win
			// count.
			_totalWinLoseNumText.text = LocalizationManager.Instance.GetText (_totalWinLoseNumText.GetComponent<TextLocalization> ().LocalizationKey, currentStatistics.RankMatchTotalWinNum);
			// The current rank match is chosen by JST time; the user's model for it supplies
			// MaxRank, which the rank repository turns into a name and an icon ID.
			var rankMatch = serviceManager.RankMatchService.CurrentRankMatch (TimeManager.Instance.GetCurrentJSTTime ());
			var model = serviceManager.RankMatchService.FindOrCreateUserRankMatchModel (rankMatch.ID);
			var rankModel = serviceManager.RankRepository.CreateById (model.MaxRank);
			_maxRankText.text = LocalizationManager.Instance.GetText ("COMMON_RANK_TEXT", rankModel.RankName);
			_maxRankIconImage.texture = ResourceManager.Instance.LoadTexture<Texture> (ResourceManager.TextureType.RankIcon, rankModel.ID);
			// The best-ranking section appears only for S rank. Its text is overwritten only when
			// the order is nonzero, so a zero leaves the text the prefab already held.
			_bestRankingSectionGameObject.SetActive (model.IsRankS);
			if (model.IsRankS && model.SRankMaxRankingOrder != 0) {
				_maxRankingText.text = model.SRankMaxRankingOrder.ToString ();
			}
			// The rate section needs both S rank and an ELO-rated match, but the rate text below
			// is set whenever S rank has a nonzero MaxRate.
			_bestRateSectionGameObject.SetActive (model.IsRankS && model.IsELORateRankMatch ());
			if (model.IsRankS && model.MaxRate != 0) {
				_maxRateText.text = model.MaxRate.ToString ();
			}
			var guardianRepository = new GuardianRepository (MasterContextMap.Default);
			// Sorting by WinNum descending puts the guardian with the most wins in slot 0.
			var guardianWinNumRankingInfoList = currentStatistics.UserBattleGuardianStatisticsInfoList.OrderByDescending (info => info.WinNum).ToList ();
			// This is the number of slots that get filled. With 3 slots and 5 guardians, 3 are
			// shown; with 3 slots and 1 guardian, slot 0 is shown and slots 1 and 2 are hidden;
			// with 0 guardians, only the no-guardian text shows.
			var min = Mathf.Min (_guardianNameTextList.Count, guardianWinNumRankingInfoList.Count);
			_noGuardianTextObject.SetActive (min == 0 ? true : false);
			// The loop runs over the name list's count and indexes the ruby, win and icon lists
			// with the same i, so those lists need at least as many entries.
			for (int i = 0; i < _guardianNameTextList.Count; i++) {
				if (i < min) {
					// The parent of the name text stands for the whole guardian slot and is shown
					// or hidden as one unit.
					_guardianNameTextList [i].transform.parent.gameObject.SetActive (true);
					var guardianModel = guardianRepository.CreateById (guardianWinNumRankingInfoList [i].GuardianId);
					_guardianNameTextList [i].text = guardianModel.Name;
					_guardianRubyNameTextList [i].text = guardianModel.SubName;
					// The total-win label's localization key is reused as the template for each
					// guardian's win count.
					_guardianWinLoseNumTextList [i].text = LocalizationManager.Instance.GetText (_totalWinLoseNumText.GetComponent<TextLocalization> ().LocalizationKey, guardianWinNumRankingInfoList [i].WinNum);
					_guardianIconImageList [i].texture = ResourceManager.Instance.LoadTexture<Texture> (ResourceManager.TextureType.CharacterMedium, guardianModel.CharacterId);
				} else {
					_guardianNameTextList [i].transform.parent.gameObject.SetActive (false);
				}
			}
		}

		public override void Show ()
		{
			// Reloads the profile before showing, so the title list and current title reflect any
			// change made since Initialize; the texts filled in Initialize are not refreshed here.
			_currentUserProfile = _serviceManager.UserProfileService.CreateCurrentUserProfile ();
			base.Show ();
		}

		/// <summary>
		/// Each press destroys any earlier title modal and spawns a new one, filled with the IDs of
		/// the profile's titles and with the current title preselected.
		/// </summary>
		public void OnChangePlayerTileNameButton ()
		{
			if (_changePlayerTitleNameModal != null) {
				UnityEngine.Object.Destroy (_changePlayerTitleNameModal.CachedGameObject);
			}
			_changePlayerTitleNameModal = CommonUITools.SpawnPrefab<PulldownYesOrNoModalWindow> (_changePlayerTitleNameModalPrefab, _screenModalCanvasTransform, true);
			_changePlayerTitleNameModal.Initialize (_currentUserProfile.TitleModelList.Select (titleModel => titleModel.ID).ToArray (), _currentUserProfile.CurrentTitleModel.ID);
			_changePlayerTitleNameModal.SetCurrent (_currentUserProfile.CurrentTitleModel.ID);
			// On Yes, the title change runs under a connecting overlay. Sakasho exceptions are
			// rethrown and game exceptions show a retry dialog; on success, the title label is
			// updated, the modal is hidden and the profile is reloaded for the next press.
			_changePlayerTitleNameModal.OnYesObservable ()
				.UsingConnectingOverlayWith (_ChangeTitleProcess)
				.RethrowIfSakashoException ()
				.ShowDialogIfGameException (ExceptionDialogType.Retry)
				.Do (_ => _UpdateTitleName ())
				.Subscribe (_ => {
				_changePlayerTitleNameModal.Hide ();
				_currentUserProfile = _serviceManager.UserProfileService.CreateCurrentUserProfile ();
			}).AddTo (this);
			ShowSubModal (_changePlayerTitleNameModal);
		}

		public void ShowSubModal (ModalWindow subModalWindow)
		{
			subModalWindow.Show ();
			// Pushing here lets HideSubModal hide this window later in last-shown-first order.
			_subModalWindowStack.Push (subModalWindow);
			TouchGuardManager.Instance.Clear (string.Empty);
		}

		public void HideSubModal ()
		{
			_subModalWindowStack.Pop ().Hide ();
		}

		/// <summary>
		/// A null cell means nothing was selected: it emits one Unit and changes nothing. Otherwise
		/// ChangeTitle records the change into a new transaction, and the result completes when
		/// that transaction's Commit does.
		/// </summary>
		private IObservable<Unit> _ChangeTitleProcess (IRollItemListCell rollItemListCell)
		{
			TouchGuardManager.Instance.Clear (string.Empty);
			if (rollItemListCell == null)
				return Observable.ReturnUnit ();
			var transaction = new MIDEFEN.Repository.StorableDaoTransaction ();
			_serviceManager.UserProfileService.ChangeTitle (rollItemListCell.Id, transaction);
			return transaction.Commit ().AsUnitObservable ();
		}
			
		/// <summary>
		/// Reads a fresh profile, so the label shows the title saved by _ChangeTitleProcess rather
		/// than the one held in _currentUserProfile.
		/// </summary>
		private IObservable<Unit> _UpdateTitleName ()
		{
			var player = _serviceManager.UserProfileService.CreateCurrentUserProfile ();
			_userTitleNameText.text = player.CurrentTitleModel.Name;
			return Observable.ReturnUnit ();
		}
	}
}
