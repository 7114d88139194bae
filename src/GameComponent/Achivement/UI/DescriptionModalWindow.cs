/*
 * Shows one description panel inside this modal and tears the modal down when the reader moves on.
 * Show opens the modal and chains through ShowDescriptionReward, which spawns the description
 * prefab as a child and returns a stream that fires when its next button is clicked. That click
 * emits on OnFinishedAsObservable, clears the touch guard and destroys the modal.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.TouchGuard;
using System;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Achivement.UI
{
    /// <summary>
    /// 説明を表示して Dialog を出すことが出来る、Achivement で使われるモーダル窓
    /// （少しシーン用なので、一旦 Achivement 以下に置いてあるが）
    /// </summary>
    public class DescriptionModalWindow : ModalWindow
    {
        /// <summary>
        /// 説明のPrefab
        /// </summary>
        [SerializeField]
        private GameObject _descriptionModalPrefab;

        /// <summary>
        /// 説明毎に発火する subject
        /// </summary>
        private Subject<Unit> _onDescriptionSubject = new Subject<Unit>();

        /// <summary>
        /// 全ての説明が終わったあとに発火する subject
        /// </summary>
        private Subject<Unit> _onFinishedSubject = new Subject<Unit>();

        /// <summary>
        /// Emits once, just before the modal's GameObject is destroyed.
        /// </summary>
        public IObservable<Unit> OnFinishedAsObservable => _onFinishedSubject;

        /// <summary>
        /// モーダル表示
        /// </summary>
        public void Show(string title, string description, Sprite contentSprite)
        {
            // The modal is opened before the description panel is spawned under it.
            base.Show();

            // ReturnUnit feeds SelectMany exactly once, so the Subscribe body runs when the
            // description stream emits. AddTo(this) ends the subscription if the window is
            // destroyed first.
            Observable.ReturnUnit()
                .SelectMany(_ =>
                {
                    return this.ShowDescriptionReward(title, description, contentSprite);
                })
                .Subscribe(_ =>
                {
                    _onFinishedSubject.OnNext(Unit.Default);
                    GameSingleton<TouchGuardManager>.Instance.Clear();
                    // Destroying the GameObject also disposes the AddTo(this) subscription above.
                    Destroy(CachedGameObject);
                })
                .AddTo(this);
        }

        /// <summary>
        /// BackKey でモーダルを閉じないように
        /// </summary>
        protected override void SetBackKeyAfterOpen()
        {

        }

        /// <summary>
        /// 説明表示
        /// </summary>
        public IObservable<Unit> ShowDescriptionReward(string title, string description, Sprite contentSprite)
        {
            // The panel is parented to this window's transform, so it is destroyed together with
            // the modal.
            var window = CommonUITools.SpawnPrefab<AchievedDescriptionWindow>(
                _descriptionModalPrefab, CachedTransform, true);
            window.onNextClicked += () =>
            {
                _onDescriptionSubject.OnNext(Unit.Default);
                // Completing the subject ends the inner stream after its single value. The subject
                // is never recreated, so one window instance serves one description.
                _onDescriptionSubject.OnCompleted();
            };
			// Initialize runs before Show so the panel is set up before content is assigned.
			window.Initialize();
            window.Show(title, description, contentSprite);

            return _onDescriptionSubject.AsUnitObservable();
        }
    }
}
