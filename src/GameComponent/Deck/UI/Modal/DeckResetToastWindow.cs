/*
 * Shows a short deck-reset notice that closes on its own. Initialize hooks the base window's
 * opened event to start a coroutine that waits _duration seconds and then calls Hide, so
 * Initialize must run before Show for the timer to work. Show fills in the deck name and turns on
 * the touch sensor object. Hide turns the sensor off, stops any pending wait and then defers to
 * the base Hide, so closing early cancels the timer.
 */
using System.Collections;
using Mana.GameComponent.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Modal
{
    public class DeckResetToastWindow : ModalWindow
    {
        [SerializeField]
        private Text _deckNameText;

        [SerializeField]
        private GameObject _touchSensorGameObject;

        /// <summary>
        /// Holds the current wait so that Hide can stop it.
        /// </summary>
        private IEnumerator _waitingCoroutine;

        /// <summary>
        /// Seconds the notice stays open after it opens. With the default of 0.75, it closes three
        /// quarters of a second later unless the Inspector value differs.
        /// </summary>
        [SerializeField]
        private float _duration = 0.75f;

        // ---------------------------------
        // ---- Lifecyle
        // ---------------------------------
        public override void Initialize()
        {
            this.onOpened += () =>
                {
                    // A new enumerator is created on each opening because a finished IEnumerator
                    // cannot be restarted.
                    this._waitingCoroutine = this._Hide();
                    this.StartCoroutine(this._waitingCoroutine);
                };

            base.Initialize();
        }

        // ---------------------------------
        // ---- Public method
        // ---------------------------------
        /// <summary>
        /// ウィンドウの表示
        /// </summary>
        public void Show(string deckName)
        {
            this._deckNameText.text = deckName;
            this._touchSensorGameObject.SetActive(true);
            this.Show();
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public override void Hide()
        {
            this._touchSensorGameObject.SetActive(false);

            if (this._waitingCoroutine != null)
            {
                this.StopCoroutine(this._waitingCoroutine);
            }

            base.Hide();
        }

        // ---------------------------------
        // ---- Coroutine
        // ---------------------------------
        private IEnumerator _Hide()
        {
            yield return new WaitForSeconds(this._duration);

            this.Hide();
        }
    }
}
