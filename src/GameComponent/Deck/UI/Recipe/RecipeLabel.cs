/*
 * Represents one text label whose visibility works through its own CanvasGroup and LayoutElement,
 * both looked up in Awake. Hiding it makes it transparent, stops it blocking raycasts and takes it
 * out of the layout, so the labels around it close the gap.
 */
using Mana.Framework.GameComponent;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Recipe
{
    public class RecipeLabel : GameBehaviour
    {
        [SerializeField]
        private Text _labelText;

        private bool _visible;

        private CanvasGroup _canvasGroup;

        private LayoutElement _layoutElement;

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;

                if (_canvasGroup != null)
                {
                    _canvasGroup.alpha = _visible ? 1 : 0;
                    _canvasGroup.blocksRaycasts = _visible;
                }

                if (_layoutElement != null)
                {
                    _layoutElement.ignoreLayout = !_visible;
                }
            }
        }

        /// <summary>
        /// Until Awake runs, both components are null, so setting Visible only stores the flag.
        /// </summary>
        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _layoutElement = GetComponent<LayoutElement>();
        }

        public void UpdateView(string labelText)
        {
            _labelText.text = labelText;
        }
    }
}
