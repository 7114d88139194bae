using UnityEngine;
using System;
using System.Linq;
using PreferenceAccessor;
using UniRx;
using TeldaRel.Reactive.Core;
using TeldaRel.Transaction;
using Mana.Framework.UI;
using Mana.Framework.Exception;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Framework.GameComponent;
using Mana.Service.Util;
using Mana.Model.SceneParameter;
using Mana.Service.Sakasho.Userdata;
using Mana.Service.Inquiry;
using Mana.Service.Sakasho.Notifcation;

namespace Mana.GameComponent.Common.Controller
{
    public class PushNotificationController : GameBehaviour
    {
        /// <summary>
        /// Invoked when the OS reports notifications unusable while the player switches the
        /// setting; the setting is then also saved as off.
        /// </summary>
        public event Action onOSServiceDisabledError = delegate() { };

        /// <summary>
        /// Runs the first-launch acceptance flow behind the connecting overlay; non-Sakasho game
        /// errors show a retry-or-cancel dialog, and cancelling ends the stream quietly.
        /// </summary>
        public IObservable<Unit> StartNotifcationSettingProcess()
        {
            // Registration happens eagerly when this method is called, before anything subscribes
            // to the returned stream.
            SakashoPushNotification.RegisterPushNotificationSettings();

            return Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ =>
                {
                    return _StartSettings();
                })
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel, e => {})
                .CatchIgnoreExceptionDialogCanceled()
                .AsUnitObservable();
        }

        /// <summary>
        /// Sends the new setting to the server and saves it locally only after the call succeeds,
        /// or as off when the OS cannot use notifications.
        /// </summary>
        public void SwitchPushNotificationSettings(bool isOn)
        {
            CompositeDisposable disposables = new CompositeDisposable();
            IPreferenceAccessor pref = PreferenceAccessor.PreferenceAccessor.Instance;
            Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ =>
                {
                    return _ChangeSettings(isOn);
                })
                .CatchIf((SakashoException e) =>
                {
                    // These three errors mean the device or OS refuses notifications, so they are
                    // absorbed here instead of being rethrown.
                    return e.ErrorId == SakashoErrorId.ERR_TK_SAKASHO_NOTIFICATION_OS_NOT_USE_SETTING ||
                        e.ErrorId == SakashoErrorId.ERR_TK_SAKASHO_NOTIFICATION_OS_NOT_DEVICE_SETTING ||
                        e.ErrorId == SakashoErrorId.ERR_TK_SAKASHO_NOTIFICATION_OS_NOT_DEVICE_SUPPORT;
                }, (SakashoException e) => 
                    {
                        if (onOSServiceDisabledError != null)
                        {
                            onOSServiceDisabledError();
                        }
                        // Changes the captured flag so the Subscribe handler below also stores
                        // false rather than the requested value.
                        isOn = false;
                        pref.SetBool(PlayerPreferenceKey.PushNotificationSettings.ToString(), false);
                        pref.Save();
                        return Observable.ReturnUnit();
                    }
                )
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.RetryOrCancel, (e) => {})
                .CatchIgnoreExceptionDialogCanceled()
                .Subscribe(_ => 
                    {
                        // Runs for both success and the absorbed OS error; a cancelled dialog
                        // completes without reaching here, leaving the saved value unchanged.
                        pref.SetBool(PlayerPreferenceKey.PushNotificationSettings.ToString(), isOn);
                        pref.Save();
                    }
                )
                .AddTo(disposables);
        }

        /// <summary>
        /// Asks for permission only when the setting is on (default true) and no acceptance date
        /// was ever stored, so this prompt appears once.
        /// </summary>
        private IObservable<Unit> _StartSettings()
        {
            IPreferenceAccessor pref = PreferenceAccessor.PreferenceAccessor.Instance;

            if (pref.GetBool(PlayerPreferenceKey.PushNotificationSettings.ToString(), true))
            {
                string lastAcceptedDate = pref.GetString(PlayerPreferenceKey.PushNotificationLastAcceptedDate.ToString(), string.Empty);
                if (string.IsNullOrEmpty(lastAcceptedDate))
                {
                    return _CreateFirstAccessStream();
                }
            }

            return Observable.ReturnUnit();
        }

        /// <summary>
        /// Turning on records the acceptance date; turning off sends the block request and leaves
        /// the stored date untouched.
        /// </summary>
        private IObservable<Unit> _ChangeSettings(bool isOn)
        {
            if(isOn)
            {
                return Observable.ReturnUnit()
                        .SelectMany(_ => 
                            {
                                return new Mana.Service.Sakasho.Notifcation.SakashoAcceptNotificationProcess().StartProcess();
                            }
                        )
                        .Do(_ =>
                        {
                            _FinishAccepting();
                        })
                        .AsUnitObservable();
            }
            else
            {
                return Observable.ReturnUnit()
                    .SelectMany(_ =>
                    {
                        return new Mana.Service.Sakasho.Notifcation.SakashoBlockNotificationProcess().StartProcess();
                    })
                    .AsUnitObservable();
            }
        }

        /// <summary>
        /// OS refusal is swallowed and saved as off, yet still records the acceptance date, so the
        /// first-launch prompt is not repeated.
        /// </summary>
        private IObservable<Unit> _CreateFirstAccessStream()
        {
            return Observable.ReturnUnit()
            .SelectMany(_ => 
                {
                    return new Mana.Service.Sakasho.Notifcation.SakashoAcceptNotificationProcess().StartProcess()
                        .CatchIf((SakashoException se) =>
                        {
                            return se.ErrorId == SakashoErrorId.ERR_TK_SAKASHO_NOTIFICATION_OS_NOT_USE_SETTING ||
                                se.ErrorId == SakashoErrorId.ERR_TK_SAKASHO_NOTIFICATION_OS_NOT_DEVICE_SETTING ||
                                se.ErrorId == SakashoErrorId.ERR_TK_SAKASHO_NOTIFICATION_OS_NOT_DEVICE_SUPPORT;
                        }, (SakashoException se) =>
                            {
                                // Always true here, since CatchIf only passes these three error
                                // ids.
                                if (se.ErrorId == SakashoErrorId.ERR_TK_SAKASHO_NOTIFICATION_OS_NOT_USE_SETTING ||
                                    se.ErrorId == SakashoErrorId.ERR_TK_SAKASHO_NOTIFICATION_OS_NOT_DEVICE_SETTING ||
                                    se.ErrorId == SakashoErrorId.ERR_TK_SAKASHO_NOTIFICATION_OS_NOT_DEVICE_SUPPORT)
                                {
                                    IPreferenceAccessor pref = PreferenceAccessor.PreferenceAccessor.Instance;
                                    pref.SetBool(PlayerPreferenceKey.PushNotificationSettings.ToString(), false);
                                    pref.Save();
                                }

                                // A default result stands in so the chain continues to the Do step
                                // below.
                                return Observable.Return(default(MIDEFEN.Domain.TransactionObject.SakashoAcceptNotification.Result));
                            }
                        )
                        .RethrowIfSakashoException()
                        .ShowDialogIfGameException(ExceptionDialogType.Retry)
                        .Do(__ =>
                            {
                                _FinishAccepting();
                            }
                        );
                }
            )
            .AsUnitObservable();
        }

        /// <summary>
        /// Accept, block, then accept again, each failure replaced by a default result so all three
        /// steps always run and the date is always recorded.
        /// </summary>
        private IObservable<Unit> _CreateDeviceTokenSendStream()
        {
            return Observable.ReturnUnit()
            .SelectMany(_ => 
                {
                    return new Mana.Service.Sakasho.Notifcation.SakashoAcceptNotificationProcess().StartProcess();
                }
            )
            .Catch((Exception e) =>
                {
                    return Observable.Return(default(MIDEFEN.Domain.TransactionObject.SakashoAcceptNotification.Result));
                }
            )
            .SelectMany(_ =>
                {
                    return new Mana.Service.Sakasho.Notifcation.SakashoBlockNotificationProcess().StartProcess();
                }
                )
            .Catch((Exception e) =>
                {
                    return Observable.Return(default(MIDEFEN.Domain.TransactionObject.SakashoBlockNotification.Result));
                }
            )
            .SelectMany(_ =>
                {
                    return new Mana.Service.Sakasho.Notifcation.SakashoAcceptNotificationProcess().StartProcess();
                }
            )
            .Catch((Exception e) =>
                {
                    return Observable.Return(default(MIDEFEN.Domain.TransactionObject.SakashoAcceptNotification.Result));
                }
            )
            .Do(_ =>
            {
                _FinishAccepting();
            })
            .AsUnitObservable();
        }

        /// <summary>
        /// Stores the current JST time as a string; any non-empty value marks acceptance for
        /// _StartSettings.
        /// </summary>
        private void _FinishAccepting()
        {
            IPreferenceAccessor pref = PreferenceAccessor.PreferenceAccessor.Instance;
            DateTime currentJstTime = TimeManager.Instance.GetCurrentJSTTime();
            pref.SetString(PlayerPreferenceKey.PushNotificationLastAcceptedDate.ToString(), currentJstTime.ToString());
            pref.Save();
        }
    }
}
