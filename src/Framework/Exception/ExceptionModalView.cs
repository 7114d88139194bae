/*
 * Base view for exception dialogs: it exposes one click stream per button and leaves filling the
 * text to subclasses. ExceptionModalPresenter subscribes to all six streams. Subclasses override
 * Show to set _titleText and _bodyText before they open the window through ModalWindow.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Service;
using System;
using UniRx;
using UnityEngine;
using MiniJSON;
using UnityEngine.UI;
using TeldaRel.Transaction;

namespace Mana.Framework.Exception
{

    public class ExceptionModalView : ModalWindow
    {
        /// <summary>
        /// Each getter call builds a fresh stream from its button rather than returning a stored
        /// one.
        /// </summary>
        public IObservable<Unit> OnTouchUpInsideCancelButtonAsObservable { get { return _ButtonOnClickAsObservable(_cancelButton); } }
        public IObservable<Unit> OnTouchUpInsideRetryButtonAsObservable { get { return _ButtonOnClickAsObservable(_retryButton); } }
        public IObservable<Unit> OnTouchUpInsideCancelOnlyButtonAsObservable { get { return _ButtonOnClickAsObservable(_cancelOnlyButton); } }
        public IObservable<Unit> OnTouchUpInsideRetryOnlyButtonAsObservable { get { return _ButtonOnClickAsObservable(_retryOnlyButton); } }
        public IObservable<Unit> OnTouchUpInsideQuitButtonAsObservable { get { return _ButtonOnClickAsObservable(_quitButton); } }
        public IObservable<Unit> OnTouchUpInsideOkButtonAsObservable { get { return _ButtonOnClickAsObservable(_okButton); } }

        [SerializeField]
        protected GameObject _retryAndCancelButtons;

        [SerializeField]
        protected GameObject _retryButtons;

        [SerializeField]
        protected GameObject _cancelButtons;

        [SerializeField]
        protected GameObject _quitButtons;

        [SerializeField]
        protected GameObject _okButtons;

        [SerializeField]
        private UIGameButton _cancelButton;

        [SerializeField]
        private UIGameButton _retryButton;

        [SerializeField]
        private UIGameButton _cancelOnlyButton;

        [SerializeField]
        private UIGameButton _retryOnlyButton;

        [SerializeField]
        private UIGameButton _quitButton;

        [SerializeField]
        private UIGameButton _okButton;

        [SerializeField]
        protected Text _titleText;

        [SerializeField]
        protected Text _bodyText;

        /// <summary>
        /// Both arguments are ignored here, and the window is only opened; overrides fill in the
        /// text.
        /// </summary>
        public virtual void Show(ExceptionModalMessage exceptionModalMessage, ExceptionDialogType type)
        {
            base.Show(false);
        }

        public virtual void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// An unassigned button yields Observable.Never, so the presenter can subscribe to every
        /// stream even on prefabs that have only some of the buttons; those streams never fire.
        /// AsObservable hides the button's source stream from subscribers.
        /// </summary>
        private IObservable<Unit> _ButtonOnClickAsObservable(UIGameButton button)
        {
            if (button == null)
            {
                return Observable.Never<Unit>();
            }
            return button.OnClickAsObservable().AsObservable();
        }
    }
}
