/*
 * Yes/no confirmation modal that publishes each button press through a UniRx subject. No hides the
 * window before publishing, while Yes only publishes and leaves the window open. The back key is
 * bound to the No path, so pressing it acts like tapping No.
 */
using System;
using UnityEngine;
using Mana.Framework;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.TouchGuard;
using UniRx;
using Mana.Library.Animation;

namespace Mana.GameComponent.Common.UI
{
    public class YesOrNoModalWindow : ModalWindow
    {
        Subject<Unit> _onYesClickedSubject = new Subject<Unit>();
        Subject<Unit> _onNoClickedSubject = new Subject<Unit>();

        public YesOrNoModalWindow()
        {

        }

        public virtual void OnYesClicked()
        {
            _onYesClickedSubject.OnNext(Unit.Default);
        }

        public IObservable<Unit> OnYesObservable()
        {
            return _onYesClickedSubject.AsObservable();
        }


        public void OnNoClicked()
        {
            base.Hide();
            _onNoClickedSubject.OnNext(Unit.Default);
        }


        public IObservable<Unit> OnNoObservable()
        {
            return _onNoClickedSubject.AsObservable();
        }

        /// <summary>
        /// Replaces the base binding to Hide, so back key presses also emit on the No stream.
        /// </summary>
        protected override void SetBackKeyAfterOpen()
        {
            _backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(OnNoClicked);
        }
    }
}
