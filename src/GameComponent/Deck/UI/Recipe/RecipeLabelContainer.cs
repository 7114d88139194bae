/*
 * Shows a list of label strings by reusing pooled RecipeLabel children, spawning more when the
 * list outgrows the pool and hiding the extras when it is shorter. Initialize must create the pool
 * before the first UpdateView call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Deck.UI.Common;
using Mana.Framework.GameComponent;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.Deck.Recipe;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Recipe
{
    public class RecipeLabelContainer : GameBehaviour
    {
        [SerializeField]
        private GameObject _recipeLabelPrefab;

        private List<RecipeLabel> _recipeLabelPoolList;

        public void Initialize()
        {
            _recipeLabelPoolList = new List<RecipeLabel>();
        }

        public void UpdateView(List<string> recipeLabelTextList)
        {
            // The pool only grows: for 5 texts and 3 pooled labels, Skip(3) leaves 2, so two
            // labels are spawned.
            if (recipeLabelTextList.Count > _recipeLabelPoolList.Count)
            {
                recipeLabelTextList.Skip(_recipeLabelPoolList.Count).ToList().ForEach((string recipeLabelText) =>
                {
                    var recipeLabel = CommonUITools.SpawnPrefab<RecipeLabel>(_recipeLabelPrefab, CachedTransform);
                    _recipeLabelPoolList.Add(recipeLabel);
                });
            }

            recipeLabelTextList.Select((string labelText, int index) => new { index, labelText }).ToList().ForEach((pair) =>
            {
                _recipeLabelPoolList[pair.index].Visible = true;
                _recipeLabelPoolList[pair.index].UpdateView(pair.labelText);
            });
            // For 2 texts and 5 pooled labels, labels 2 to 4 are hidden but kept for later reuse.
            _recipeLabelPoolList.Skip(recipeLabelTextList.Count).ToList().ForEach((RecipeLabel recipeLabel) =>
            {
                recipeLabel.Visible = false;
            });
        }
    }
}
