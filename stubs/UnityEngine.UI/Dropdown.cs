// Stand-in for UnityEngine.UI.Dropdown (Unity UI, not rebuilt): holds its options and the selected one and shows the selected option's text in its caption; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        private readonly List<OptionData> _options = new List<OptionData>();

        /// <summary>The text that shows the selected option.</summary>
        public Text captionText;

        /// <summary>The index of the selected option.</summary>
        public int value { get; set; }

        public void ClearOptions()
        {
            _options.Clear();
            value = 0;
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string text in texts)
            {
                _options.Add(new OptionData(text));
            }
        }

        /// <summary>Puts the selected option's text in the caption (empty when there are no options).</summary>
        public void RefreshShownValue()
        {
            if (captionText != null)
            {
                captionText.text = value >= 0 && value < _options.Count ? _options[value].text : string.Empty;
            }
        }
    }
}
