/*
 * Base for battle result modals. Subclasses implement ShowConfirm and push onto
 * _onReadyToResultEndSubject, and listeners subscribe to it through OnReadyToResultEndObservable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mana.Library.Animation;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.Sound;
using UniRx;

namespace Mana.GameComponent.Battle.UI.Result
{
    /// <summary>
    /// バトルリザルトページ.<br />
    /// バトルシーン初期化タイミングで生成される。
    /// </summary>
    public abstract class AbstractBattleResultModal : ModalWindow
    {
        public abstract void ShowConfirm();

        protected Subject<Unit> _onReadyToResultEndSubject = new Subject<Unit>();

        public IObservable<Unit> OnReadyToResultEndObservable
        {
            get
            {
                return _onReadyToResultEndSubject;
            }
        }

        /// <summary>
        /// The body is empty, so opening registers no back key at this level;
        /// ArenaBattleResultModal registers its own in ShowConfirm.
        /// </summary>
        protected override void SetBackKeyAfterOpen()
        {
            //Unused
        }
    }
}
