using Mana.Framework.GameComponent;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.UGUICustom
{
    /// <summary>
    /// Puts the localized text of its key into the Text on the same GameObject when it starts; the key
    /// can be changed later, or the text set directly.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextLocalization : GameBehaviour
    {
        [SerializeField]
        private string _localizationKey;

        private Text _text;

        public string LocalizationKey
        {
            get { return _localizationKey; }
        }

        /// <summary>
        /// True once the Text holds its final (localized or set) text.
        /// </summary>
        public bool IsLocalized { get; private set; }

        private Text _Text
        {
            get
            {
                if (_text == null)
                {
                    _text = GetComponent<Text>();
                }
                return _text;
            }
        }

        private void Start()
        {
            if (!IsLocalized && !string.IsNullOrEmpty(_localizationKey))
            {
                ReplaceTextByKey(_localizationKey);
            }
            IsLocalized = true;
        }

        /// <summary>
        /// Sets the key and shows its text, with the replacements filled in.
        /// </summary>
        public void ReplaceTextByKey(string key, params object[] replacement)
        {
            _localizationKey = key;
            SetValue(replacement);
        }

        /// <summary>
        /// Shows the key's text with the values put in its placeholders.
        /// </summary>
        public void SetValue(params object[] values)
        {
            _Text.text = GameSingleton<LocalizationManager>.Instance.GetText(_localizationKey, values);
            IsLocalized = true;
        }
    }
}
