/*
 * Presenter for the debug error modal. Initialize wires the quit, close and copy buttons and the
 * view's onClosed event, and must run before Show for those to work. Show converts an
 * ExceptionInfo into an ExceptionModalMessage for the view. Closing destroys the whole root
 * object, so an instance serves a single dialog.
 */
using Mana.GameComponent;
using Mana.Framework;
using Mana.Framework.Exception;
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using Mana.Framework.GameComponent;

namespace Mana.Framework.Exception
{
    public class DebugExceptionModalPresenter : MonoBehaviour
    {
        [SerializeField]
        GameObject root;

        [SerializeField]
        DebugExceptionModalView exceptionModalView;

        public void Initialize()
        {
            exceptionModalView.OnClickQuitButtonAsObservable.Subscribe(_ =>
            {
                Application.Quit();
            }).AddTo(this);

            exceptionModalView.OnClickCloseButtonAsObservable.Subscribe(_ =>
            {
                exceptionModalView.Hide();
            }).AddTo(this);

            exceptionModalView.OnClickCopyButtonAsObservable.Subscribe(_ =>
            {
                exceptionModalView.CopyStackTrace();
            }).AddTo(this);

            // Closing the view ends in Destroy(root), which removes this presenter and the view
            // with it.
            exceptionModalView.onClosed += Hide;
        }

        public void Show(ExceptionInfo exceptionData)
        {
            exceptionModalView.Show(GetExceptionModalMessage(exceptionData));
        }

        public void Hide()
        {
            Destroy(root);
        }

        /// <summary>
        /// Title falls back to the localized fatal-error title when null. Message joins three
        /// lines: the info's message, the localized error-code line built from ExceptionCode.Value
        /// (for example "S42"), and the log string.
        /// </summary>
        private ExceptionModalMessage GetExceptionModalMessage(ExceptionInfo exceptionData)
        {
            return new ExceptionModalMessage
            {
                Title = exceptionData.Title ?? Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_FATAL_ERROR_DIALOG_TITLE"),
                Message = string.Format("{0}\n{1}\n{2}",
                exceptionData.Message,
                Mana.Framework.GameComponent.GameSingleton<LocalizationManager>.Instance.GetText("COMMON_ERROR_CODE_PREFIX", exceptionData.ExceptionCode.Value),
                exceptionData.LogString),
                StackTrace = _ScrapeIfManaAssert(exceptionData.StackTrace)
            };
        }

        /// <summary>
        /// Splits on newlines. When the first line mentions MANA_ASSERT, a single line is returned
        /// instead of the trace. If every line contains MANA_ASSERT, First throws
        /// InvalidOperationException.
        /// </summary>
        string _ScrapeIfManaAssert(string stackTrace)
        {
            var lines = stackTrace.Split('\n');
            var first = lines.First();
            if (first.Contains("MANA_ASSERT"))
            {
                // MANA_ASSERTが発生している場合は、MANA_ASSERTを含まない最初の行を表示する
                var target = lines.Where(l => !l.Contains("MANA_ASSERT")).First();
                return target;
            }

            return stackTrace;
        }
    }
}
