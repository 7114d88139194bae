/*
 * Shows a short toast with the number of cards sold, then closes itself. Show turns on the touch
 * sensor, opens the window, plays the "Start" animation and sets the localized count. Initialize
 * subscribes to onOpened so that each opening starts a coroutine which calls Hide after _duration
 * seconds. Hide turns off the sensor and stops any pending timer, so closing early leaves no timer
 * running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Library.Animation;

namespace Mana.GameComponent.Deck.UI.Modal {
    public class CardListBreakToastWindow : ModalWindow {
        // デザイナーで扱う
        [SerializeField] private Text _cardSellNumText;
        [SerializeField] private AnimatorHandler _breakingEffectAnimatorHandler;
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

        public void Show(int cardSellNum)
        {
            _touchSensorGameObject.SetActive(true);

            Show();

            _breakingEffectAnimatorHandler.Play("Start", false);

            _cardSellNumText.text = LocalizationManager.Instance.GetText("DECK_SCENE_MODAL_CARD_LIST_BREAK_RESULT_TEXT", cardSellNum);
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
