/*
 * Shows an alert message. Show writes the text into the serialized Text field and plays the "Show"
 * state on the Animator that Awake cached.
 */
using Mana.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI {
  [RequireComponent(typeof(Animator))]
  public class AlertWindow : GameBehaviour {
    [SerializeField]
    private Text _alertText;

    private Animator _animator;

    private void Awake() {
      this._animator = this.GetComponent<Animator>();
    }

    public void Show(string text) {
      this._alertText.text = text;
      AnimatorHandler.Play(this._animator, "Show");
    }
  }
}
