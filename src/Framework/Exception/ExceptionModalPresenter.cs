/*
 * Shows an exception dialog and turns the player's button or back-key choice into one result on an
 * observable. Initialize stores the dialog type and the negative-as-exception flag, and wires
 * every button of the view to _OnTouchUp. Show then records the back-key state, registers a
 * back-key handler for the type and asks the view to display the message. _OnTouchUp restores that
 * back-key state, sorts the choice into positive or negative, publishes it, and destroys the root
 * object. Initialize must run before Show, or taps reach no handler.
 */
using Mana.GameComponent.Common.UI.BackKey;
using MiniJSON;
using System;
using UniRx;
using UnityEngine;

namespace Mana.Framework.Exception
{
    public class ExceptionModalPresenter : MonoBehaviour
    {
        // 例外ダイアログのObservableを購読
        public IObservable<ExceptionDialogSelection> OnPerformedAsObservable
        {
            get { return _onPerformedSubject.AsObservable(); }
        }
        [SerializeField] private GameObject _root;
        [SerializeField] private ExceptionModalView _exceptionModalView;
        private ExceptionCode _exceptionCode;
        private CompositeDisposable _subscriptions = new CompositeDisposable();
        private ExceptionDialogType _type;
        private bool _negativeAsException;
        private Subject<ExceptionDialogSelection> _onPerformedSubject = new Subject<ExceptionDialogSelection>();
        /// <summary>
        /// Captured in Show and written back by _OnTouchUp, so answering the dialog restores the
        /// caller's back-key state even if the default branch of Show turned it off.
        /// </summary>
        private bool _isBackKeyEnabledByFunctionOnShow;

        /// <summary>
        /// Retry and RetryOnly both map to Retry, and Cancel and CancelOnly both map to Cancel, so
        /// the presenter ignores which button layout the view shows. The _type stored here, not the
        /// type given to Show, decides which choice counts as positive.
        /// </summary>
        public void Initialize(ExceptionDialogType type, bool negativeAsException)
        {
            _type = type;
            _negativeAsException = negativeAsException;

            _exceptionModalView
                .OnTouchUpInsideRetryButtonAsObservable
                .Subscribe(_ => _OnTouchUp(ExceptionDialogSelection.Retry))
                .AddTo(_subscriptions);

            _exceptionModalView
                .OnTouchUpInsideRetryOnlyButtonAsObservable
                .Subscribe(_ => _OnTouchUp(ExceptionDialogSelection.Retry))
                .AddTo(_subscriptions);

            _exceptionModalView
                .OnTouchUpInsideCancelButtonAsObservable
                .Subscribe(_ => _OnTouchUp(ExceptionDialogSelection.Cancel))
                .AddTo(_subscriptions);

            _exceptionModalView
                .OnTouchUpInsideCancelOnlyButtonAsObservable
                .Subscribe(_ => _OnTouchUp(ExceptionDialogSelection.Cancel))
                .AddTo(_subscriptions);

            _exceptionModalView
                .OnTouchUpInsideQuitButtonAsObservable
                .Subscribe(_ => _OnTouchUp(ExceptionDialogSelection.Quit))
                .AddTo(_subscriptions);

            _exceptionModalView
                .OnTouchUpInsideOkButtonAsObservable
                .Subscribe(_ => _OnTouchUp(ExceptionDialogSelection.Ok))
                .AddTo(_subscriptions);
        }

        /// <summary>
        /// Example: with _type RetryOrCancel, a Cancel tap skips the Retry branch and falls through
        /// to the negative path. A _type of Ok is not in the switch, so even an Ok selection is
        /// published as negative.
        /// </summary>
        private void _OnTouchUp(ExceptionDialogSelection selection)
        {
            BackKeyManager.Instance.SetBackKeyEnabledByFunction(_isBackKeyEnabledByFunctionOnShow);

            switch (_type)
            {
                case ExceptionDialogType.RetryOrCancel:
                case ExceptionDialogType.Retry:
                    if (selection == ExceptionDialogSelection.Retry)
                    {
                        _PublishAsPositive(selection);
                        return;
                    }
                    break;
                case ExceptionDialogType.Quit:
                    if (selection == ExceptionDialogSelection.Quit)
                    {
                        _PublishAsPositive(selection);
                        return;
                    }
                    break;
            }

            _PublishAsNegative(selection);
        }

        /// <summary>
        /// Positive choices always complete normally, whatever _negativeAsException says.
        /// </summary>
        private void _PublishAsPositive(ExceptionDialogSelection selection)
        {
            _onPerformedSubject.OnNext(selection);
            _onPerformedSubject.OnCompleted();
            GameObject.Destroy(_root);
        }

        private void _PublishAsNegative(ExceptionDialogSelection selection)
        {
            // With the flag set, a Cancel on a RetryOrCancel dialog reaches subscribers only as
            // OnError with Result Cancel; no OnNext is sent.
            if (_negativeAsException)
            {
                _onPerformedSubject.OnError(new ExceptionDialogException { Result = selection });
            }
            else
            {
                _onPerformedSubject.OnNext(selection);
                _onPerformedSubject.OnCompleted();
            }

            // The root is destroyed after publishing, so subscribers run while the dialog still
            // exists.
            GameObject.Destroy(_root);
        }

        private void OnDestroy()
        {
            _subscriptions.Dispose();
        }

        /// <summary>
        /// Show the error modal.
        /// </summary>
        public void Show(ExceptionInfo exceptionData, ExceptionDialogType type)
        {
            // The exception data is converted to display text first; see
            // _GetExceptionModalMessage.
            Show(_GetExceptionModalMessage(exceptionData), type);
        }

        /// <summary>
        /// Show the error modal.
        /// </summary>
        public void Show(ExceptionModalMessage message, ExceptionDialogType type = ExceptionDialogType.Retry)
        {
            _isBackKeyEnabledByFunctionOnShow = BackKeyManager.Instance.IsBackKeyEnabledByFunction;

            // Each back-key handler mirrors the cancelling choice for its type: Ok maps to Ok,
            // Cancel and RetryOrCancel to Cancel, and Retry to Retry. Quit, ForceUpdate,
            // Maintenance, Title and AccountBan push nothing, and any other type turns the back
            // key off.
            switch (type)
            {
                case ExceptionDialogType.Ok:
                    BackKeyManager.Instance.PushBackKey(() =>
                    {
                        _OnTouchUp(ExceptionDialogSelection.Ok);
                    }, true);
                    break;

                case ExceptionDialogType.Cancel:
                case ExceptionDialogType.RetryOrCancel:
                    BackKeyManager.Instance.PushBackKey(() =>
                    {
                        _OnTouchUp(ExceptionDialogSelection.Cancel);
                    }, true);
                    break;

                case ExceptionDialogType.Retry:
                    BackKeyManager.Instance.PushBackKey(() =>
                    {
                        _OnTouchUp(ExceptionDialogSelection.Retry);
                    }, true);
                    break;

                case ExceptionDialogType.Quit:
                case ExceptionDialogType.ForceUpdate:
                case ExceptionDialogType.Maintenance:
                case ExceptionDialogType.Title:
                case ExceptionDialogType.AccountBan:
                    break;

                default:
                    BackKeyManager.Instance.SetBackKeyEnabledByFunction(false);
                    break;
            }

            // The type given here only drives the back key and the view.
            _exceptionModalView.Show(message, type);
        }

        public void Hide()
        {
            _exceptionModalView.Hide();
        }

        /// <summary>
        /// エラーデータから例外モーダルモデル構造へ変換する.
        /// </summary>
        /// <param name="exceptionData">例外情報モデル</param>
        /// <returns>例外モーダルモデル</returns>
        ExceptionModalMessage _GetExceptionModalMessage(ExceptionInfo exceptionData)
        {
            // The title falls back to the localized fatal-error title when it is null. The body is
            // the message plus a new line holding the localized error-code text filled from
            // ExceptionCode.Value. The stack trace joins the log string and the trace with a
            // newline, so "Timeout" and "at X()" become "Timeout\nat X()".
            var model = new ExceptionModalMessage
            {
                Title = exceptionData.Title ?? LocalizationManager.Instance.GetText("COMMON_FATAL_ERROR_DIALOG_TITLE"),
                Message = exceptionData.Message + "\n" +
                            LocalizationManager.Instance.GetText("COMMON_ERROR_CODE_PREFIX", exceptionData.ExceptionCode.Value),
                StackTrace = string.Format("{0}\n{1}", exceptionData.LogString, exceptionData.StackTrace)
            };

            return model;
        }
    }
}
