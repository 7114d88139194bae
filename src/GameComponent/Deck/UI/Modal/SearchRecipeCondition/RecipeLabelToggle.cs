/*
 * A labelled toggle for one recipe label: Initialize stores the label id and sets the shown text.
 * OnValueChanged raises onValueChanged with this toggle, so a listener can read RecipeLabelId and
 * the Toggle state. The event's no-op default makes raising it safe without subscribers.
 */
using System;
using DG.Tweening;
using Mana.GameComponent.Common.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Modal.SearchRecipeCondition
{
    public class RecipeLabelToggle : GameBehaviour
    {
        [SerializeField]
        private Text _recipeLabelText;
        
        [SerializeField]
        private Toggle _toggle;
 
       public uint RecipeLabelId { get; private set; }

        public event Action<RecipeLabelToggle> onValueChanged = a => { };

        public Toggle Toggle
        {
            get { return _toggle; }
        }
        
        public void Initialize(uint recipeLabelId, string recipeLabelText)
        {
            RecipeLabelId = recipeLabelId;
            _recipeLabelText.text = recipeLabelText;
        }

        public void OnValueChanged()
        {
            onValueChanged(this);
        }
    }
}
