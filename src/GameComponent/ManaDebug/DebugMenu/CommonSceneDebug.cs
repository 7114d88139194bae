/*
 * Supplies a common debug menu for the game's scenes. SetupDebugData caches the current user
 * profile and build information, SetupDebugMenu registers buttons and input fields with the
 * SceneDebug base, and every GUI redraw rewrites the header label with live IDs, currency, time
 * and build data. The currency fields change the cached profile model and persist it by storing it
 * into a transaction that commits asynchronously. A bad-performance flag, shared by Update and
 * OnGUI, makes each frame create and destroy a chosen number of GameObjects and shows a tappable
 * overlay that stops it. A helper builds a forced-CPU battle parameter from the player's first
 * valid deck and an NPC record.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Tutorial;
using Mana.Framework.Exception;
using Mana.Framework.UI;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Model.Deck;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using Mana.Model.SceneParameter;
using Mana.Service.Deck;
using Mana.Service.Sakasho.Notifcation;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service;
using UniRx;
using UnityEngine;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using Mana.Service.Sakasho;

namespace Mana.GameComponent.ManaDebug.DebugMenu {
	public class CommonSceneDebug : SceneDebug {
		/// <summary>
		/// Handle returned by AddLabel for the header item; _DrawDebugMenuOnGUI uses it to swap in
		/// fresh label text on every GUI pass.
		/// </summary>
		private uint _commonMenuSeq;

		protected UserProfileService _userProfileService;
		/// <summary>
		/// Assigned only in SetupDebugData; the currency setters mutate this cached model and the
		/// header label reads it, so both dereference it.
		/// </summary>
		protected UserProfile _userProfile;

		protected string _buildNoText;
		protected string _commitHashText;
		protected string _versionText;
		protected SerialCodeLib.BuildSerialCode _buildSerialCode;

		private bool _isBadPerformanceEmulated;
		/// <summary>
		/// Starts at 0, so turning emulation on with unparsable text sets the flag but adds no
		/// work.
		/// </summary>
		private int _badPerformanceLoopNum;

		/// <summary>
		/// While emulating, each frame creates and destroys _badPerformanceLoopNum GameObjects;
		/// with the default 10000 that is 10000 create/destroy pairs per frame.
		/// </summary>
		private void Update() {
			if (_isBadPerformanceEmulated) {
				for (var i = 0; i < _badPerformanceLoopNum; ++i) {
					var obj = new GameObject();
					Destroy(obj);
				}
			}
		}

		protected override void OnGUI() {
			if (_isBadPerformanceEmulated) {
				_ShowPerformanceToggle();
			}
		}

		private void _ShowPerformanceToggle() {
			// Reference coordinates go through _guiScaler so the overlay keeps its place and size
			// across screen resolutions.
			var left = _guiScaler.Convert(430f);
			var top = _guiScaler.Convert(5f);
			var width = _guiScaler.Convert(200f);
			var height = _guiScaler.Convert(56f);
			var rect = new Rect(left, top, width, height);

			var backgroundColor = GUI.backgroundColor;
			// A button with empty text makes the whole rect tappable, and the box and label drawn
			// afterwards sit over the same rect.
			var didPushButton = GUI.Button(rect, string.Empty);


			GUI.backgroundColor = backgroundColor;

			// Clearing the flag stops the busy loop in the next Update and hides this overlay in
			// the next OnGUI.
			if (didPushButton) {
				_isBadPerformanceEmulated = false;
			}

			var resultText = new StringBuilder();
			resultText.Append(string.Format("Emulating "));
			resultText.Append(string.Format("Bad Performance\n"));
			resultText.Append(string.Format("Busy Loop Num: {0}\n", _badPerformanceLoopNum));
			resultText.Append(string.Format("Tap Here To Stop"));

			GUI.Box(rect, string.Empty);
			GUI.Label(rect, resultText.ToString(), _staticticsStyle);
		}

		protected override void SetupDebugData() {
			_userProfileService = new UserProfileService();
			_userProfile = _userProfileService.CreateCurrentUserProfile();

			_buildNoText = Version.Build;
			_commitHashText = Version.LastCommitHash;
			_versionText = Version.Organized;
			_buildSerialCode = SerialCodeLib.BuildSerialCode.Get(true);
		}

		protected override void SetupDebugMenu() {
			// Placeholder text; it is replaced with live data on each redraw.
			_commonMenuSeq = AddLabel("Common Menu");

			AddButton("Close", delegate {
				SwitchDebugWindow(false);
			});
			AddButton("FPS\nON/OFF", delegate {
				// The static flag is shared by every SceneDebug, so the FPS display changes across
				// scenes.
				SceneDebug.SHOW_FPS = !SceneDebug.SHOW_FPS;
				SwitchDebugWindow(false);
			});
			AddButton("BGM\nOn/Off", delegate {
				_ToggleBGM();
			});
			AddButton("Title", delegate {
				SceneSwitcher.SwitchScene(Scenes.Title);
			});
			AddLine();

			AddInputField("Set Num\nMana Shards", delegate(string dustNumText) {
				try {
					// Trim then int.Parse, so " 500 " gives 500. Empty, non-numeric or
					// out-of-range text throws and is caught, leaving the stored value unchanged.
					var dustNum = int.Parse(dustNumText.Trim());
					_SetDustNum(dustNum);
				} catch (Exception) {
					// 握りつぶす
				}
			});

			AddInputField("Set Num\nCoin", delegate(string coinNumText) {
				try {
					var coinNum = int.Parse(coinNumText.Trim());
					_SetCoinNum(coinNum);
				} catch (Exception) {
					// 握りつぶす
				}
			});

			AddInputField("Set Num\nArenaChip", delegate(string arenaChipNumText) {
				try {
					var arenaChipNum = int.Parse(arenaChipNumText.Trim());
					_SetArenaChipNum(arenaChipNum);
				} catch (Exception) {
					// 握りつぶす
				}
			});

			AddLine();

			AddButton("Exec\nTutorial", () => {
				GameSingleton<TutorialManager>.Instance.SwitchTutorialStep(0);
			});
			AddButton("Reset\nTutorial", () => {
				GameSingleton<TutorialManager>.Instance.ResetTutorialData();
			});
			AddButton("Skip\nTutorial", () => {
				// Renames the user to "skip" plus their user id and commits it. Only after the
				// commit succeeds is the tutorial moved to step 99; on a game error a Retry dialog
				// is shown instead.
				var transaction = new StorableDaoTransaction();

				var userProfileModel = _userProfileService.CreateCurrentUserProfile().UserProfileModel;
				userProfileModel.SetUserName("skip" + userProfileModel.SakashoUserId);
				new UserProfileRepository().Store(userProfileModel, transaction);
				transaction
					.Commit()
					.RethrowIfSakashoException()
					.ShowDialogIfGameException(ExceptionDialogType.Retry)
					.Subscribe(_ => {
						GameSingleton<TutorialManager>.Instance.SwitchTutorialStep(99);
					})
					.AddTo(this);
			});
			AddButton("Stop\nEmulation", () => {
				_isBadPerformanceEmulated = false;
			});
			// Passed as the field's initial text.
			var defaultLoopNum = 10000;
			AddInputField("Emu Bad\nPerformance", delegate(string text) {
				// The flag is set before parsing, so invalid text still starts emulation with the
				// previous loop count and leaves the window open; valid text such as "5000" sets
				// the count and closes the window.
				_isBadPerformanceEmulated = true;
				var resultNum = 0;
				var canConvert = Int32.TryParse(text, out resultNum);

				if (canConvert) {
					_badPerformanceLoopNum = resultNum;
					SwitchDebugWindow(false);
				}
			},
			defaultLoopNum.ToString());
			AddButton("Reset\nAll Data",
				() => {
				// Clears heap player data, PlayerPrefs, the mock server's saved data and the pref
				// file with its .meta. The toast then asks for an app restart.
				HeapManager.ResetSakashoPlayerData();
				PlayerPrefs.DeleteAll();
				MockServer.ClearSavedPlayerData();

				// The file is Application.dataPath/Sakasho/Sakasho_ followed by Version.GameId and
				// ".pref".
				var filePath = Path.Combine(Application.dataPath, "Sakasho/Sakasho_" + Version.GameId + ".pref");
				var metaPath = filePath + ".meta";
				if (File.Exists(filePath)) {
					File.Delete(filePath);
				}

				if (File.Exists(metaPath)) {
					File.Delete(metaPath);
				}

				SwitchDebugWindow(false);
				Toast.Show("アプリを再起動してください");
			});
			AddLine();

			AddButton("Register PN", () => {
				SwitchDebugWindow(false);
				// Runs synchronously, so the toast shows right after the call returns.
				SakashoPushNotification.RegisterPushNotificationSettings();
				Toast.Show("Register DONE!!");
			});
			AddButton("Accept PN", () => {
				SwitchDebugWindow(false);
				// Observable.Return starts a one-item chain so the accept process runs under the
				// connecting overlay. The toast shows only on success, and AddTo ties the
				// subscription to this component's lifetime.
				Observable.Return(Unit.Default)
					.UsingConnectingOverlayWith(_ => new SakashoAcceptNotificationProcess().StartProcess())
					.RethrowIfSakashoException()
					.ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
					.Subscribe(_ => {
						Toast.Show("ACCEPT DONE!!");
					})
					.AddTo(this);
			});
			AddButton("Block PN", () => {
				SwitchDebugWindow(false);
				Observable.Return(Unit.Default)
					.UsingConnectingOverlayWith(_ => new SakashoBlockNotificationProcess().StartProcess())
					.RethrowIfSakashoException()
					.ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel)
					.Subscribe(_ => {
						Toast.Show("BLOCK DONE!!");
					})
					.AddTo(this);
			});
			AddButton("Send\nProp. Violation", () => {
				// StackTrace(true) captures file and line info, and the event is raised through
				// DomainEvents for any registered handlers.
				MIDEFEN.DomainEvents.DomainEvents.Raise(new GuardProperty.PropertyViolationEvent {
					StackTrace = new StackTrace(true)
				});
			});
		}

		private void _ToggleBGM() {
		}

		private void _SetDustNum(int dustNum) {
			// The three setters share one pattern: set the value on the cached model, store it
			// into a fresh transaction, then commit. Subscribe has no handler, so the result is
			// dropped and errors surface only through the Retry dialog.
			_userProfile.UserProfileModel.SetDustNum(dustNum);

			var transaction = new UserProfileRepository();
			var tsaction = new StorableDaoTransaction();
			transaction.Store(_userProfile.UserProfileModel, tsaction);
			tsaction.Commit().RethrowIfSakashoException().ShowDialogIfGameException(ExceptionDialogType.Retry).Subscribe();
		}

		private void _SetCoinNum(int coinNum) {
			_userProfile.UserProfileModel.SetCoinNum(coinNum);

			var transaction = new UserProfileRepository();
			var tsaction = new StorableDaoTransaction();
			transaction.Store(_userProfile.UserProfileModel, tsaction);
			tsaction.Commit().RethrowIfSakashoException().ShowDialogIfGameException(ExceptionDialogType.Retry).Subscribe();
		}

		private void _SetArenaChipNum(int arenaChipNum) {
			_userProfile.UserProfileModel.SetArenaChipNum(arenaChipNum);

			var transaction = new UserProfileRepository();
			var tsaction = new StorableDaoTransaction();
			transaction.Store(_userProfile.UserProfileModel, tsaction);
			tsaction.Commit().RethrowIfSakashoException().ShowDialogIfGameException(ExceptionDialogType.Retry).Subscribe();
		}

		protected override void _DrawDebugMenuOnGUI() {
			// The base draws the menu first, then the header label is renamed for the next pass.
			base._DrawDebugMenuOnGUI();

			string commonLabelText = _GetCommonLabelText();
			_ChangeItemName(_commonMenuSeq, commonLabelText);
		}

		private string _GetCommonLabelText() {
			var userId = _userProfile.UserProfileModel.SakashoUserId;
			var dustNum = _userProfile.UserProfileModel.DustNum;


			var resultText = new StringBuilder();
			// Builds four lines: ids, dust and UTC time, the Photon app id, version/build/commit,
			// and the serial code with its validity.
			resultText.AppendFormat("GameId: {0}, PlayerId {1}, Dust {2}, UTC {3}\n",
				Version.GameId, userId, dustNum, GameSingleton<TimeManager>.Instance.GetCurrentUTCTime());

			resultText.AppendFormat("PhotonAppID: {0}\n", PhotonNetwork.PhotonServerSettings.AppID);

			resultText.AppendFormat("Version: {0}, Build: {1} [{2}]\n",
				_versionText, _buildNoText, _commitHashText);

			resultText.AppendFormat("SerialCode: {0}, IsValid: {1}",
				_buildSerialCode.Value, _buildSerialCode.IsValid);
			return resultText.ToString();
		}

		protected BattleSceneParam _CreateBattleParamByNpcId(uint npcId, BattleType battleType) {
			var pvpCpu = new PvpCpuRepository().CreateById(npcId);
			var deckService = new DeckService(null);

			// First throws InvalidOperationException when no deck has a valid card count.
			var deck = deckService.CreateAllUserDeckList().Where(item => item.IsValidDeckCardNum).First();
			var guardian = new GuardianService().CreateById(deck.GuardianId);
			var npcGuardian = new GuardianService().CreateById(pvpCpu.GuardianId);

			// Banned cards are replaced before the card list is copied, so the battle uses the
			// adjusted list.
			deck.CheckBanCardAndReplace();
			var deckCardList = deck.CardIdList.ToList();

			// The NPC's card ids are wrapped in a temporary UserDeck so the same ban replacement
			// applies to them.
			var npcDeck = new UserDeck(0, string.Empty, 0, 0, pvpCpu.CardIds.ToList(), string.Empty);
			npcDeck.CheckBanCardAndReplace();

			var npcDeckCardList = npcDeck.CardIdList.ToList();
			var userProfileService = new UserProfileService();
			var userProfile = userProfileService.CreateCurrentUserProfile().UserProfileModel;

			var titleRepository = TitleRepository.GetRepository();
			var title = titleRepository.CreateById(userProfile.TitleID);
			var npcTitle = titleRepository.CreateById(pvpCpu.TitleId);

			var userId = userProfile.SakashoUserId;
			var currentDateTime = GameSingleton<TimeManager>.Instance.GetCurrentDateTime();
			var currentUserRank = userProfileService.CreateCurrentUserRank(currentDateTime);
			var currentRankMatch = new UserRankMatchRepository()
				.CreateById(userProfile.ID);

			// Falls back to rank order 0 when there is no rank-match record for the user.
			var currentRankMatchFinalRankOrder = (int)(currentRankMatch != null ? currentRankMatch.FinalRankOrder : 0);
			// Both sides start at Config.INITIAL_LIFE. The player's rate is 0, and the NPC's
			// ranking is fixed at 9999.
			var param = new BattleSceneParam(battleType, userProfile.SakashoUserId, 0,
				deckCardList.ToArray(), npcDeckCardList.ToArray(),
				guardian, npcGuardian,
				Config.INITIAL_LIFE, Config.INITIAL_LIFE,
				userProfile.UserName, pvpCpu.CpuName,
				title.Name, npcTitle.Name,
				currentUserRank.ID, pvpCpu.RankId,
				new System.Random().Next(), new System.Random().Next(),
				0, 0, 0, 0,
				userId,
				new Rate(0),
				new Rate(pvpCpu.Rate),
				new Ranking(currentRankMatchFinalRankOrder),
				new Ranking(9999));
			param.SetAILogic(pvpCpu.AILogicType, pvpCpu.AILogicId);
			// Forces CPU mode so the NPC side runs on the AI logic set above.
			param.ChangeForceCPUMode(true);
			return param;
		}
	}
}
