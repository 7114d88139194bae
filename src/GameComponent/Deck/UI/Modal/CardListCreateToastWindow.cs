/*
 * Shows a short toast naming the created card, then closes itself. Show turns on the touch sensor,
 * opens the window, plays the "Start" animation and sets the localized name text. Initialize
 * subscribes to onOpened so that each opening starts a coroutine which hides the window after
 * _duration seconds. Hide turns off the sensor and stops that coroutine if one was started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Library.Animation;

namespace Mana.GameComponent.Deck.UI.Modal {
    public class CardListCreateToastWindow : ModalWindow {
        // デザイナーで扱う
        [SerializeField] private Text _cardNameText;
        [SerializeField] private AnimatorHandler _creatingEffectAnimatorHandler;
        [SerializeField] private GameObject _touchSensorGameObject;
        private IEnumerator _waitingCoroutine;
        [SerializeField] private float _duration = 0.5f;

        public override void Initialize() {
            // Subscribed once, here, so every later opening starts a fresh timer and keeps it in
            // _waitingCoroutine for Hide to stop.
            onOpened += () => {
                _waitingCoroutine = _Hide();
                StartCoroutine(_waitingCoroutine);
            };

            base.Initialize();
        }

        public void Show(string createdCardName) {
            _touchSensorGameObject.SetActive(true);

            Show();

            _creatingEffectAnimatorHandler.Play("Start", false);

            _cardNameText.text = LocalizationManager.Instance.GetText("DECK_SCENE_MODAL_CARD_LIST_CREATE_RESULT_TEXT", createdCardName);
        }

        public override void Hide() {
            _touchSensorGameObject.SetActive(false);
            // Null until the window has opened for the first time.
            if (this._waitingCoroutine != null) {
                StopCoroutine(this._waitingCoroutine);
            }
            base.Hide();
        }

        private IEnumerator _Hide() {
            yield return new WaitForSeconds(_duration);
            Hide();
        }
    }
}
