/*
 * Generic error modal that ExceptionDialogManager loads for dialog types without their own prefab.
 * Show writes the title and message, hides the stack-trace area and deactivates the button groups.
 * It then activates the group matching the dialog type and shows the window without back-key
 * handling.
 */
using Mana.GameComponent.Common.UI.UGUICustom;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.Framework.Exception
{
    public class DefaultExceptionModalWindow : ExceptionModalView
    {
        [SerializeField]
        protected Text _stackTraceText;

        public override void Show(ExceptionModalMessage exceptionModalMessage, ExceptionDialogType type)
        {
            _titleText.text = exceptionModalMessage.Title;
            _bodyText.text = exceptionModalMessage.Message;
            // Deactivates the parent of the stack-trace text, so its whole container disappears.
            _stackTraceText.transform.parent.gameObject.SetActive(false);

            _retryAndCancelButtons.SetActive(false);
            _retryButtons.SetActive(false);
            _quitButtons.SetActive(false);
            _okButtons.SetActive(false);

            switch (type)
            {
                case Exception.ExceptionDialogType.Retry:
                    _retryButtons.SetActive(true);
                    break;
                case Exception.ExceptionDialogType.Cancel:
                    _cancelButtons.SetActive(true);
                    break;
                case Exception.ExceptionDialogType.Ok:
                    _okButtons.SetActive(true);
                    break;
                case Exception.ExceptionDialogType.RetryOrCancel:
                    _retryAndCancelButtons.SetActive(true);
                    break;
                case Exception.ExceptionDialogType.Quit:
                    _quitButtons.SetActive(true);
                    break;
                // ForceUpdate reuses the quit buttons; a type not listed leaves the reset groups
                // hidden.
                case Exception.ExceptionDialogType.ForceUpdate:
                    _quitButtons.SetActive(true);
                    break;
                default:
                    break;
            }
            // The false argument matches AccountBanModalWindow, whose note says the back key does
            // not act on such dialogs.
            base.Show(false);
        }

        public virtual void Hide()
        {
            base.Hide();
        }
    }
}
