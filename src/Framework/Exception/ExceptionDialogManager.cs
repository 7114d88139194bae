/*
 * Singleton that builds and shows error dialogs. Show dispatches on the exception's runtime type.
 * Fatal exceptions get a dialog type, title, message and store URL chosen by subclass, and other
 * GameExceptions must have the Network reason. All paths go through CreateExceptionModalView,
 * which destroys the previous dialog, instantiates the prefab for the dialog type and initializes
 * its presenter. They then show the message and return the presenter's OnPerformedAsObservable.
 */
using Mana.Framework.GameComponent;
using UniRx;

namespace Mana.Framework.Exception
{
    public class ExceptionDialogManager : GameSingleton<ExceptionDialogManager>
    {
        /// <summary>
        /// The current dialog's presenter. It is replaced, and its old object destroyed, each time
        /// a dialog is created.
        /// </summary>
        ExceptionModalPresenter exceptionModalPresenter;

        protected override void OnCreated()
        {
        }

        protected override void OnDisposed()
        {
        }

        /// <summary>
        /// Branches are tested in order and the first matching subclass wins, overriding the
        /// caller's type. The caller's type survives only when no branch matches, and then title
        /// and message stay null. For example, GameFatalForceUpdateException becomes ForceUpdate
        /// with its StoreUrl, which loads ClientUpdateModalWindow and gives that window the URL to
        /// open.
        /// </summary>
        private IObservable<Unit> ShowInner(GameFatalException ex, ExceptionDialogType type)
        {
            string title = null;
            string message = null;
            string storeUrl = null;

            if (ex is GameFatalMaintenanceException)
            {
                GameFatalMaintenanceException fatalException = ex as GameFatalMaintenanceException;
                message = fatalException.ErrorDescription;
                // Maintenance text comes from the exception's ErrorDescription, not from
                // localization.
                type = ExceptionDialogType.Maintenance;
            }
            else if (ex is GameFatalAccessDenyException)
            {
                // Account-ban dialogs get no title or message here; AccountBanModalWindow fills in
                // its own localized text.
                type = ExceptionDialogType.AccountBan;
            }
            else if (ex is GameFatalForceUpdateException)
            {
                GameFatalForceUpdateException fatalException = ex as GameFatalForceUpdateException;
                storeUrl = fatalException.StoreUrl;
                type = ExceptionDialogType.ForceUpdate;
            }
            else if (ex is GameFatalDiskFullException)
            {
                GameFatalDiskFullException fatalException = ex as GameFatalDiskFullException;
                title = Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_FATAL_ERROR_DIALOG_TITLE");
                message = Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_DISKFULL_ERROR_DIALOG_MESSAGE") + "\n" +
                Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_ERROR_CODE_PREFIX", fatalException.ErrorCode);
                // Disk full uses Retry, which loads the default window with only the retry buttons
                // active.
                type = ExceptionDialogType.Retry;
            }
            else if (ex is GameFatalGachaPurchaseException)
            {
                GameFatalGachaPurchaseException gfex = ex as GameFatalGachaPurchaseException;
                message = Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_FORCE_MOVE_TITLE_FROM_GACHA_MESSAGE");
                // Gacha and arena purchase failures both force the Title dialog, each with its own
                // localized message and no title.
                type = ExceptionDialogType.Title;
            }
            else if (ex is GameFatalArenaPurchaseException)
            {
                GameFatalArenaPurchaseException gfex = ex as GameFatalArenaPurchaseException;
                message = Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_FORCE_MOVE_TITLE_FROM_ARENA_MESSAGE");
                type = ExceptionDialogType.Title;
            }
            else if (ex is GameFatalCommonException)
            {
                GameFatalCommonException fatalException = ex as GameFatalCommonException;
                title = Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_FATAL_ERROR_DIALOG_TITLE_BACK_TO_TITLE");
                message = Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_FATAL_ERROR_DIALOG_MESSAGE_BACK_TO_TITLE") + "\n" +
                Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_ERROR_CODE_PREFIX", fatalException.ErrorCode);
                type = ExceptionDialogType.Title;
            }
            else if (ex is GameFatalDeALException)
            {
                GameFatalDeALException fatalException = ex as GameFatalDeALException;
                title = Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_FATAL_ERROR_DIALOG_TITLE_DEAL_INITIALIZATION");
                message = Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_FATAL_ERROR_DIALOG_MESSAGE_DEAL_INITIALIZATION");
                type = ExceptionDialogType.Quit;
            }

            ExceptionModalMessage exceptionModalMessage = new ExceptionModalMessage();
            exceptionModalMessage.Title = title;
            exceptionModalMessage.Message = message;
            exceptionModalMessage.StoreUrl = storeUrl;

            // Both exception paths pass true for negativeAsException, while the public
            // message-based Show passes false.
            CreateExceptionModalView(type, true);
            exceptionModalPresenter.Show(exceptionModalMessage, type);

            return exceptionModalPresenter.OnPerformedAsObservable.AsUnitObservable();
        }

        /// <summary>
        /// Only the Network reason is handled; it shows the localized network error plus the
        /// exception's ErrorCode line. Any other reason throws System.Exception synchronously from
        /// Show, before a dialog or observable exists.
        /// </summary>
        private IObservable<Unit> ShowInner(GameException ex, ExceptionDialogType type)
        {
            string title = null;
            string message = null;

            switch (ex.Reason)
            {
                case GameException.ReasonType.Network:
                    title = Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_FATAL_ERROR_DIALOG_TITLE");
                    message = Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_NETWORK_ERROR_DIALOG_MESSAGE") + "\n" +
                        Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_ERROR_CODE_PREFIX", ex.ErrorCode);
                    break;
                default:
                    throw new System.Exception("想定していないエラー");
            }

            var exceptionModalMessage = new ExceptionModalMessage()
            {
                Title = title,
                Message = message,
            };

            CreateExceptionModalView(type, true);
            exceptionModalPresenter.Show(exceptionModalMessage, type);

            return exceptionModalPresenter.OnPerformedAsObservable.AsUnitObservable();
        }

        /// <summary>
        /// The runtime check is needed because overload resolution on TException alone would always
        /// pick the GameException overload.
        /// </summary>
        public IObservable<Unit> Show<TException>(TException exception, ExceptionDialogType type)
            where TException : GameException
        {
            if (exception is GameFatalException)
            {
                return ShowInner(exception as GameFatalException, type);
            }
            return ShowInner(exception, type);
        }

        /// <summary>
        /// Shows a caller-built message with the caller's type and passes false for
        /// negativeAsException. It returns the presenter's selection stream itself rather than a
        /// Unit stream.
        /// </summary>
        public IObservable<ExceptionDialogSelection> Show(ExceptionModalMessage message, ExceptionDialogType type)
        {
            CreateExceptionModalView(type, false);
            exceptionModalPresenter.Show(message, type);

            return exceptionModalPresenter.OnPerformedAsObservable;
        }

        /// <summary>
        /// Destroying the old presenter's object immediately means this manager keeps at most one
        /// exception dialog. The prefab name defaults to DefaultExceptionModalWindow; AccountBan,
        /// Maintenance, ForceUpdate, Title and Quit each load their own prefab from the same
        /// folder.
        /// </summary>
        private void CreateExceptionModalView(ExceptionDialogType dialogType, bool negativeAsException)
        {
            if (exceptionModalPresenter != null)
            {
                UnityEngine.Object.DestroyImmediate(exceptionModalPresenter.gameObject);
            }

            string resourcePath = "Prefabs/Common/ExceptionModal/";
            string resourceName = "DefaultExceptionModalWindow";
            switch (dialogType)
            {
                case ExceptionDialogType.AccountBan:
                    resourceName = "AccountBanModalWindow";
                    break;
                case ExceptionDialogType.Maintenance:
                    resourceName = "MaintenanceModalWindow";
                    break;
                case ExceptionDialogType.ForceUpdate:
                    resourceName = "ClientUpdateModalWindow";
                    break;
                case ExceptionDialogType.Title:
                    resourceName = "MoveTitleModalWindow";
                    break;
                case ExceptionDialogType.Quit:
                    resourceName = "QuitModalWindow";
                    break;
            }

            // GetComponentInChildren searches the whole instantiated hierarchy, including its
            // root.
            var originalGameObject = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(resourcePath + resourceName)) as UnityEngine.GameObject;
            exceptionModalPresenter = originalGameObject.GetComponentInChildren<ExceptionModalPresenter>();
            exceptionModalPresenter.Initialize(dialogType, negativeAsException);
        }
    }
}
