/*
 * Debug error modal view. Show writes the title, the message and a combined text of message plus
 * stack trace, and in BattleScene it appends the battle record as JSON. CopyStackTrace puts that
 * combined text on the clipboard. The three click properties expose button streams for
 * DebugExceptionModalPresenter.
 */
using Mana.GameComponent.Common.UI.UGUICustom;
using System;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Battle;

namespace Mana.Framework.Exception
{
    public class DebugExceptionModalView : ModalWindow
    {
        [SerializeField]
        GameObject quitButtons;
        [SerializeField]
        UIGameButton quitButton;
        [SerializeField]
        UIGameButton closeButton;
        [SerializeField]
        UIGameButton copyButton;
        [SerializeField]
        Text titleText;
        [SerializeField]
        Text exceptionMessageText;
        [SerializeField]
        Text stackTraceText;

        /// <summary>
        /// Each access calls OnClickAsObservable again and returns a new stream.
        /// </summary>
        public IObservable<Unit> OnClickQuitButtonAsObservable { get { return quitButton.OnClickAsObservable(); } }
        public IObservable<Unit> OnClickCloseButtonAsObservable { get { return closeButton.OnClickAsObservable(); } }
        public IObservable<Unit> OnClickCopyButtonAsObservable { get { return copyButton.OnClickAsObservable(); } }

        public void Show(ExceptionModalMessage exceptionModalMessage)
        {
            titleText.text = exceptionModalMessage.Title;
            exceptionMessageText.text = exceptionModalMessage.Message;
            stackTraceText.text = exceptionModalMessage.Message + "\n\n== stack trace ==\n\n" + exceptionModalMessage.StackTrace;
            _AddBattleLogToStackTrace();
            base.Show();
        }

        private void _AddBattleLogToStackTrace()
        {
            // Goes by the loaded level name: the battle record is appended only in BattleScene and
            // only when its RecordKeeper exists.
            if (UnityEngine.Application.loadedLevelName != "BattleScene")
            {
                return;
            }
            if (SceneSingleton<BattleUI>.Instance.RecordKeeper == null)
            {
                return;
            }
            stackTraceText.text += "\n\n== 棋譜 ==\n\n" + SceneSingleton<BattleUI>.Instance.RecordKeeper.ToJSON();
        }

        public void CopyStackTrace()
        {
            // Copies the whole text, including any appended battle record.
            ClipboardUtility.Clipboard.Value = stackTraceText.text;
        }
    }
}
