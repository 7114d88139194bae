using MIDEFEN.Domain.TransactionObject;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using Mana.Framework.Exception;
using Mana.Framework.UI;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.DeviceMigrate;
using Mana.Library;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Common.Controller
{
    /// <summary>
    /// Shared base for the Facebook and Twitter helpers. It holds window references given by
    /// Initialize and shows the common dialogs. Every Show method expects Initialize to have run
    /// first.
    /// </summary>
    public class SNSMigrateHelper : GameBehaviour
    {
        #region editor

        /// <summary>
        /// These are set through Initialize, not the editor, despite the region name. Until then
        /// they are null.
        /// </summary>
        protected CommonModalWindow _commonModalWindow;
        protected DeviceMigrateSNSModalWindow _deviceMigrateSNSListModalWindow;
        protected DeviceMigrateSNSConfirmWindow _deviceMigrateSNSConfirmWindow;
        protected CodeInputConfirmModalWindow _codeInputConfirmModalWindow;
        protected SNSUnLinkConfirmWindow _snsUnlinkConfirmWindow;

        #endregion

        /// <summary>
        /// Member names are used as localization keys through ToString, so renaming a member
        /// changes the looked-up text.
        /// </summary>
        protected enum _TextKey
        {
            COMMON_BUTTON_NAME_OK,
            COMMON_SNS_NAME_FACEBOOK,
            COMMON_SNS_NAME_TWITTER,
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_ATTENTION_TITLE,
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_ATTENTION_TEXT,
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_TITLE,
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_TEXT,
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_RELEASE_DONE_TITLE,
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_RELEASE_DONE_TEXT,
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_CANCEL_DONE_TITLE,
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_CANCEL_DONE_TEXT,
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_DONE_TITLE,
            MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_DONE_TEXT
        }

        protected enum FacebookError
        {
            /// <summary>
            /// The value 1997 is compared to a Facebook error code, so it must not be renumbered.
            /// </summary>
            UnknownUser = 1997,
        }

        public enum SnsType
        {
            Facebook,
            Twitter,
        }

        protected UniRx.CompositeDisposable _disposable = new UniRx.CompositeDisposable();

        public void Initialize(CommonModalWindow commonModalWindow, DeviceMigrateSNSModalWindow deviceMigrateSNSListModalWindow,
            DeviceMigrateSNSConfirmWindow deviceMigrateSNSConfirmWindow, CodeInputConfirmModalWindow codeInputConfirmModalWindow,
            SNSUnLinkConfirmWindow snsUnlinkConfirmWindow)
        {
            _commonModalWindow = commonModalWindow;
            _deviceMigrateSNSListModalWindow = deviceMigrateSNSListModalWindow;
            _deviceMigrateSNSConfirmWindow = deviceMigrateSNSConfirmWindow;
            _codeInputConfirmModalWindow = codeInputConfirmModalWindow;
            _snsUnlinkConfirmWindow = snsUnlinkConfirmWindow;
        }

        public void ShowSNSCautionWindow(System.Action callback)
        {
            _commonModalWindow.Show(Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText(_TextKey.MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_ATTENTION_TITLE.ToString()),
                Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText(_TextKey.MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_ATTENTION_TEXT.ToString()), CommonModalWindow.ModalType.Normal, CommonModalWindow.BodyTextAreaSize.Large,
                () =>
                {
                    _commonModalWindow.Hide();
                    CallbackUtil.Run(callback);
                },
                null, _TextKey.COMMON_BUTTON_NAME_OK.ToString());
        }

        public void ShowMigrageConfirmWindow(System.Action callback)
        {
            // The second action only hides the window. Cancelling never runs the callback.
            _commonModalWindow.Show(Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText(_TextKey.MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_TITLE.ToString()),
                Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText(_TextKey.MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_TEXT.ToString()), CommonModalWindow.ModalType.Normal, CommonModalWindow.BodyTextAreaSize.Small,
                () =>
                {
                    _commonModalWindow.Hide();
                    CallbackUtil.Run(callback);
                },
                () =>
                {
                    _commonModalWindow.Hide();
                },
                _TextKey.COMMON_BUTTON_NAME_OK.ToString());
        }

        public void ShowUnlinkWindow(SnsType snsType, string userName, System.Action callback)
        {
            var sectionTitle = this._GetSectionTitleText(snsType);
            this._snsUnlinkConfirmWindow.Show(sectionTitle, userName, () =>
            {
                this._snsUnlinkConfirmWindow.Hide();
                CallbackUtil.Run(callback);
            }, () =>
            {
                this._snsUnlinkConfirmWindow.Hide();
            });
        }

        public void ShowUnlinkFinishWindow(System.Action callback)
        {
            _commonModalWindow.Show(Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText(_TextKey.MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_RELEASE_DONE_TITLE.ToString()),
                Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText(_TextKey.MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_RELEASE_DONE_TEXT.ToString()), CommonModalWindow.ModalType.Normal, CommonModalWindow.BodyTextAreaSize.Small,
                () =>
                {
                    _commonModalWindow.Hide();
                    CallbackUtil.Run(callback);
                },
                null, _TextKey.COMMON_BUTTON_NAME_OK.ToString());
        }

        /// <summary>
        /// Unlike the others, this one has no explicit button label.
        /// </summary>
        public void ShowMigrateCancelAlreadyMigratedWindow(System.Action callback)
        {
            _commonModalWindow.Show(
                Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_PLAYER_ALREADY_CONNECTED_TITLE"),
                Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_PLAYER_ALREADY_CONNECTED_MESSAGE"), CommonModalWindow.ModalType.Normal, CommonModalWindow.BodyTextAreaSize.Small,
                () =>
                {
                    _commonModalWindow.Hide();
                    CallbackUtil.Run(callback);
                });
        }

        public void ShowMigrateCancelWindow(System.Action callback)
        {
            _commonModalWindow.Show(Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText(_TextKey.MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_CANCEL_DONE_TITLE.ToString()),
                Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText(_TextKey.MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_CANCEL_DONE_TEXT.ToString()), CommonModalWindow.ModalType.Normal, CommonModalWindow.BodyTextAreaSize.Small,
                () =>
                {
                    _commonModalWindow.Hide();
                    CallbackUtil.Run(callback);
                });
        }

        /// <summary>
        /// 連携完了表示.
        /// </summary>
        /// <param name="callback">コールバック関数.</param>
        public void ShowLinkFinishWindow(System.Action callback)
        {
            var tx = new StorableDaoTransaction();
            var userSNSMigrationRepository = new UserSNSMigrationRepository();
            //既に値が入っていればそちらを使用する。
            UserSNSMigrationModel userSNSMigrationModel = userSNSMigrationRepository.CreateAll().SingleOrDefault();
            if (userSNSMigrationModel == null)
            {
                userSNSMigrationModel = new UserSNSMigrationModel(1, true);
            }
            userSNSMigrationModel.SetSNSMigrated();
            userSNSMigrationRepository.Store(userSNSMigrationModel, tx);

            Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => tx.Commit())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Subscribe(_ =>
            {
                _commonModalWindow.Show(Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText(_TextKey.MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_DONE_TITLE.ToString()),
                    Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText(_TextKey.MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_DONE_TEXT.ToString()), CommonModalWindow.ModalType.Normal,
                    CommonModalWindow.BodyTextAreaSize.Small,
                    () =>
                    {
                        // メインメニューのシーンならメインメニューへ戻る.
                        if (SceneManagerHelper.ActiveSceneName == SceneSwitcher.GetSceneName(Scenes.MainMenu))
                        {
                            //メインメニューに戻る
                            SceneSwitcher.SwitchScene(Scenes.MainMenu);
                        }
                        else
                        {
                            _commonModalWindow.Hide();
                            CallbackUtil.Run(callback);
                        }
                    },
                    null, _TextKey.COMMON_BUTTON_NAME_OK.ToString());
            });

        }

        public void ShowErrorWindow(string value)
        {
            // Reuses the cancel title with a caller-supplied body. Closing it runs no callback.
            _commonModalWindow.Show(Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText(_TextKey.MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_COOPERATION_CANCEL_DONE_TITLE.ToString()), value, CommonModalWindow.ModalType.Normal, CommonModalWindow.BodyTextAreaSize.Small,
                () =>
                {
                    _commonModalWindow.Hide();
                });
        }

        public void ShowPlayerNotExistWindow(System.Action callback)
        {
            _commonModalWindow.Show(Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_PLAYER_NOT_FOUND_TITLE"),
                Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("MAIN_MENU_OPTIONS_MODAL_DEVICEMIGRATE_SNS_PLAYER_NOT_FOUND_MESSAGE"), CommonModalWindow.ModalType.Normal,
                CommonModalWindow.BodyTextAreaSize.Small,
                () =>
                {
                    _commonModalWindow.Hide();
                    CallbackUtil.Run(callback);
                });
        }

        protected string _GetSectionTitleText(SnsType snsType)
        {
            // Any value other than Facebook falls back to the Twitter name.
            _TextKey textKey = ((snsType == SnsType.Facebook) ? _TextKey.COMMON_SNS_NAME_FACEBOOK : _TextKey.COMMON_SNS_NAME_TWITTER);
            return Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText(textKey.ToString());
        }

        protected string _GetGameUserName(long userId, SakashoGetPlayerData.GetPlayerResponse result)
        {
            var pyUserName = string.Empty;
            // The id is cast to int for the dictionary key. Ids beyond the int range wrap, and a
            // missing id or missing UserProfileData entry throws.
            List<Dictionary<string, object>> userProfileDicts = ((result.PlayerDataDict[(int)userId])["UserProfileData"]);

            // An empty string is returned when there is no profile or no UserName, so callers
            // always get a non-null name.
            if (userProfileDicts != null && userProfileDicts.Count > 0 && userProfileDicts[0].ContainsKey("UserName"))
            {
                pyUserName = (string)userProfileDicts[0]["UserName"];
            }

            return pyUserName;
        }
    }
}
