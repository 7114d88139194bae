/*
 * Player name entry dialog. Initialize must run once before Show: it attaches a per-character
 * filter, a value-changed check that updates the alert text and the Ok button, and an end-edit
 * handler that stores a valid name. Show must receive the NG-word service, since every check calls
 * it. Ok reports the last stored name and is ignored while an alert is showing.
 */
using Mana.Service.TextData;
using Mana.Service;
using Mana.Framework.GameComponent;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Gacha.UI.Modal
{
  public class PlayerNameInputModalWindow : Mana.GameComponent.Common.UI.ModalWindow
  {
    [SerializeField]
    private InputField _inputField;
    [SerializeField]
    private Text _playerNameText;
    [SerializeField]
    private Text _alertText;
    [SerializeField]
    private PatternButton okButton;
    private NgWordService _ngWordService;
    private SupportedUnicodeService _supportedUnicodeService;
    /// <summary>
    /// Last name stored by Show or accepted by _OnEndEdit; Ok reports this, not the live field
    /// text.
    /// </summary>
    private string _playerName;

    public event Action<string> onOkClicked = (Action<string>) ((name) => { });

    public event Action onCancelClicked = (Action) (() => { });

    /// <summary>
    /// Measured with string.Length, which counts UTF-16 chars.
    /// </summary>
    private static int _MAX_PLAYER_NAME_LENGTH = 12;


    public override void Initialize()
    {
      this._supportedUnicodeService = new SupportedUnicodeService();
      InputField inputField1 = this._inputField;
      // Added to any validator already set, through Delegate.Combine.
      inputField1.onValidateInput = (InputField.OnValidateInput) Delegate.Combine((Delegate) inputField1.onValidateInput, (Delegate) new InputField.OnValidateInput(this._Validate));
      this._inputField.onValueChanged.AddListener(new UnityAction<string>(this._OnValueChanged));
      this._inputField.onEndEdit.AddListener(new UnityAction<string>(this._OnEndEdit));
      this._inputField.keyboardType = TouchScreenKeyboardType.Default;
      // Ok starts disabled until a value change passes every check.
      this.okButton.SetButtonEnabled(false);
    }

    public void Show(string defaultName, NgWordService service)
    {
      // The first call is detected by the service field still being null; only then is the field
      // focused.
      bool isFirstShow = this._ngWordService == null;
      // Stored before the text is set, because setting the field text can raise onValueChanged,
      // whose check calls this service.
      this._ngWordService = service;
      this._playerName = defaultName;
      this._playerNameText.text = defaultName;
      this._inputField.text = defaultName;
      // Cleared after the text is set, so the window opens without an alert even if that
      // text-change check raised one.
      this._SetAlertText(string.Empty);
      this.Show();
      if (!isFirstShow)
        return;
      this._inputField.ActivateInputField();
    }

    public void OnOkClicked()
    {
      if (!string.IsNullOrEmpty(this._alertText.text))
        return;
      this.onOkClicked(this._playerName);
    }

    public void OnCancelClicked()
    {
      this.onCancelClicked();
    }

    protected override void SetBackKeyAfterOpen()
    {
    }

    private char _Validate(string input, int charIndex, char addedChar)
    {
      // Returning '\0' makes the InputField drop the typed character.
      return this._supportedUnicodeService.Validate(addedChar.ToString()) ? addedChar : '\0';
    }

    private void _OnValueChanged(string inputString)
    {
      string errorString = this._CheckAndGetErrorString(inputString);
      this._SetAlertText(errorString);
      this.okButton.SetButtonEnabled(string.IsNullOrEmpty(errorString));
      // Newlines are stripped; setting the text raises onValueChanged again, and the cleaned
      // string is then checked.
      if (!Regex.IsMatch(inputString, "[\\r\\n]"))
        return;
      this._inputField.text = Regex.Replace(inputString, "[\\r\\n]", string.Empty);
    }

    private void _OnEndEdit(string inputString)
    {
      string errorString = this._CheckAndGetErrorString(inputString);
      this._SetAlertText(string.Empty);
      // On failure the alert is shown and _playerName keeps its previous value.
      if (errorString.Length > 0)
      {
        this._SetAlertText(errorString);
      }
      else
      {
        this._playerName = inputString;
        // A valid name is stored and the field loses focus.
        this._inputField.DeactivateInputField();
      }
    }

    private string _CheckAndGetErrorString(string inputString)
    {
      // Checks run in order and the first failure supplies the message; empty input, only
      // ideographic spaces (U+3000), or only whitespace counts as empty.
      if (inputString.Length == 0 || Regex.IsMatch(inputString, "^[\u3000]+$") || Regex.IsMatch(inputString, "^\\s+$"))
        return GameSingleton<LocalizationManager>.Instance.GetText("TUTORIAL_MODAL_PLAYER_NAME_INPUT_EMPTY_ERROR");
      // With a limit of 12, a 13-character name fails and a 12-character name passes.
      if (inputString.Length > PlayerNameInputModalWindow._MAX_PLAYER_NAME_LENGTH)
        return GameSingleton<LocalizationManager>.Instance.GetText("TUTORIAL_MODAL_PLAYER_NAME_INPUT_ALERT_TEXT");
      if (!this._ngWordService.Validate(inputString))
        return GameSingleton<LocalizationManager>.Instance.GetText("TUTORIAL_MODAL_PLAYER_NAME_INPUT_ALERT_NGWORD");
      return string.Empty;
    }

    private void _SetAlertText(string errorString)
    {
      this._alertText.text = errorString;
    }
  }
}
