// The deck scene's file (DeckScene): the prefabs its deck list, deck edit, card list and recipe screens spawn, the
// components beside their scripts, its modal window list (the recipe search's toggles) and the alliance icon
// stores; the deck screens' part is shared with the scenes that pick or show a deck (Story, Casual, Arena,
// Colosseum). Art stays blank.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Deck.UI.CardList;
using Mana.GameComponent.Deck.UI.Common;
using Mana.GameComponent.Deck.UI.DeckEdit;
using Mana.GameComponent.Deck.UI.DeckSelect;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.GameComponent.Deck.UI.Modal.SearchCondition;
using Mana.GameComponent.Deck.UI.Modal.SearchRecipeCondition;
using Mana.GameComponent.Deck.UI.Recipe;
using Mana.Library.Animation;
using Mana.Model.Deck;
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        /// <summary>The windows the deck scene's modal window manager holds, each prefab named as its class.</summary>
        private static readonly Type[] s_deckWindows =
        {
            typeof(DeckIllegalModalWindow), typeof(CardDetailEditModalWindow), typeof(DeckEditCancelConfirmModalWindow), typeof(DeckResetConfirmModalWindow),
            typeof(DeckResetToastWindow), typeof(DeckHelpModalWindow), typeof(CardDetailModalWindow),
            typeof(CardListCreateConfirmModalWindow), typeof(CardListCreateToastWindow), typeof(CardListBreakAlertModalWindow),
            typeof(CardListBreakConfirmModalWindow), typeof(CardListBreakToastWindow), typeof(RecipeSetDeckModalWindow),
            typeof(RecipeCardShortModalWindow), typeof(RecipeSearchModalWindow), typeof(CardSearchModalWindow), typeof(CardListSearchModalWindow),
            typeof(DeckBanCardListModalWindow), typeof(ConfirmDeckModalWindow), typeof(GuardianDetailModalWindow),
            typeof(SkillDetailModalWindow), typeof(CommonModalWindow),
        };

        private static void Deck(SceneWiring wiring, GameObject root)
        {
            _ScreenTutorial(wiring);
            _DeckScreens(wiring);
            wiring.Override("ModalWindowManager._modalWindowPrefabList", _ => s_deckWindows.Select(type => wiring.BuildPrefab(type)).ToList());
            // The recipe search window: a toggle for each sort target and, under its alliance toggles' parent, one for each
            // alliance the recipes are filtered by (the selectable ones: all but the Titans), each named by its selector.
            wiring.Override("RecipeSearchModalWindow._sortTargetToggleList", owner => Enum.GetValues(typeof(UserRecipeSearchCondition.SortTargetType))
                .Cast<UserRecipeSearchCondition.SortTargetType>()
                .Select(target => _SelectorToggle(wiring, owner, typeof(SortTargetSelector), "_sortTargetType", target)).ToList());
            wiring.Override("RecipeSearchModalWindow._allianceToggleParentTransform", owner =>
            {
                GameObject parent = _Child(owner, "AllianceToggles");
                for (uint alliance = 1; alliance <= Mana.Model.Config.ALLIANCE_NEUTRAL_ID; alliance++)
                {
                    if (alliance != Mana.Model.Config.ALLIANCE_TITANS_ID)
                    {
                        _SelectorToggle(wiring, parent, typeof(AllianceSelector), "_allianceId", alliance);
                    }
                }
                return parent.transform;
            });
        }

        /// <summary>A toggle with its selector, which holds the value it stands for.</summary>
        private static UnityEngine.UI.Toggle _SelectorToggle(SceneWiring wiring, GameObject owner, Type selectorType, string field, object value)
        {
            GameObject go = _Child(owner, selectorType.Name + value);
            Component selector = wiring.Wire(go, selectorType);
            selectorType.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(selector, value);
            return (UnityEngine.UI.Toggle)wiring.Wire(go, typeof(UnityEngine.UI.Toggle));
        }

        /// <summary>
        /// The deck screens as the scenes that show decks hold them: the deck list's frames and cards, the edit screen's
        /// owned cards and alliance toggles, the card list, the recipes, the card windows; the texts and pictures with
        /// their helpers beside them; the alliance icon and name stores, one blank picture per alliance.
        /// </summary>
        private static void _DeckScreens(SceneWiring wiring)
        {
            wiring
                .Prefab("DeckEditController._deckCardPrefab", typeof(DeckCard))
                .Prefab("DeckCard._cardCommonPrefab", typeof(CardCommon))
                .Prefab("DeckCardContainerBase._deckCardPrefab", typeof(DeckCard))
                .Prefab("DeckSelectContainer._deckBaseContainerPrefab", typeof(DeckBaseContainer))
                .Prefab("EditableDeckSelectContainer._deckNewContainerPrefab", typeof(DeckNewContainer))
                .Prefab("DeckAllianceContainer._allianceTogglePrefab", typeof(AllianceToggle))
                .Prefab("CardListContainer._allianceTogglePrefab", typeof(AllianceToggle))
                .Prefab("CardListContainer._allianceAllTogglePrefab", typeof(AllianceAllToggle))
                .Prefab("DeckEditContainer._allianceTogglePrefab", typeof(AllianceToggle))
                .Prefab("DeckEditContainer._allianceAllTogglePrefab", typeof(AllianceAllToggle))
                .Prefab("CardListDeckCardContainerList._cardContainerPrefab", typeof(CardListDeckCardContainer))
                .Prefab("DeckGuardianContainer._guardianItemPrefab", typeof(GuardianItem))
                .Prefab("CardThumbnailScrollViewContainer._cardThumbnailPrefab", typeof(CardThumbnail))
                .Prefab("DeckCardContainerList._cardContainerPrefab", typeof(DeckEditDeckCardContainer))
                .Prefab("DeckDetailCardContainerList._cardContainerPrefab", typeof(DeckDetailDeckCardContainer))
                .Prefab("CardDetailModalWindow._craftToolUIPrefab", typeof(CraftToolUI))
                .Prefab("CardDetailModalWindow._cardDetailCommonPrefab", typeof(CardDetailCommon))
                .Prefab("CardListBreakAlertModalWindow._cardBreakAlertItemPrefab", typeof(CardBreakAlertItem))
                .Prefab("DeckRecipeContainer._deckRecipeBaseContainerPrefab", typeof(DeckRecipeBaseContainer))
                .Prefab("DeckRecipeContainer._deckRecipeDeckCardContainerPrefab", typeof(DeckRecipeDeckCardContainer))
                .Prefab("DeckRecipeCardContainerList._cardContainerPrefab", typeof(DeckRecipeDeckCardContainer))
                // A recipe's panel shows the recipe screen's one card list (its Initialize hands it over): the panel's
                // prefab holds none of its own.
                .Override("DeckRecipeBaseContainer._deckRecipeCardContainerList", _ => null)
                .Prefab("RecipeLabelContainer._recipeLabelPrefab", typeof(RecipeLabel))
                .Prefab("RecipeSetDeckModalWindow._recipeSetDeckToggleItemPrefab", typeof(RecipeSetDeckToggleItem));
            foreach (var name in new[] { "DeckBaseContainer", "DeckAllianceContainer", "DeckGuardianContainer", "DeckLandingContainer", "DeckRecipeBaseContainer" })
            {
                wiring.Sibling(name, typeof(AnimatorHandler));
            }
            wiring.Sibling("CardListContainer", typeof(ScreenAnimatorHandler))
                .Sibling("AllianceToggle", typeof(UnityEngine.UI.Toggle))
                .Sibling("AllianceAllToggle", typeof(UnityEngine.UI.Toggle))
                .Sibling("RecipeSetDeckToggleItem", typeof(UnityEngine.UI.Toggle))
                // A card tile's tap, flick and button are on the tile itself.
                .Sibling("CardThumbnail", typeof(UIEventTrigger), typeof(UIGameButton), typeof(UIFlick))
                .Sibling("DeckEditDeckCardContainer", typeof(UIEventTrigger), typeof(UIGameButton), typeof(UIFlick))
                .Sibling("DeckDetailDeckCardContainer", typeof(UIEventTrigger), typeof(UIGameButton), typeof(UIFlick))
                .OwnReference(typeof(UIEventTrigger), typeof(UIGameButton), typeof(UIFlick))
                .Sibling("TextLocalization", typeof(UnityEngine.UI.Text))
                .Sibling("Ticker", typeof(UnityEngine.UI.Text), typeof(TextLocalization))
                .Sibling("Hyphenation", typeof(UnityEngine.UI.Text))
                .Sibling("UIImageSplitAlpha", typeof(UnityEngine.UI.Image))
                .Sibling("UIRawImageSplitAlpha", typeof(UnityEngine.UI.RawImage))
                .Sibling("UIScrollSnap", typeof(UnityEngine.UI.ScrollRect))
                .Sibling("Image", typeof(UIImageSplitAlpha))
                .Sibling("RawImage", typeof(UIRawImageSplitAlpha))
                .Sibling("Text", typeof(Mana.GameComponent.Common.UI.UGUICustom.Hyphenation.Hyphenation))
                .Sibling("ScrollRect", typeof(UnityEngine.UI.RectMask2D))
                .Sibling("Transform", typeof(UnityEngine.UI.VerticalLayoutGroup));
            // The alliance icon and name stores hold one picture per alliance (1 to 7, the Titans and the neutral ones
            // last).
            wiring.Configure("ResourceStore", store =>
            {
                var list = (IList)typeof(ResourceStore).GetField("_resourceList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(store);
                for (uint alliance = 1; alliance <= Mana.Model.Config.ALLIANCE_NEUTRAL_ID; alliance++)
                {
                    var resource = new Mana.GameComponent.Common.Resource();
                    typeof(Mana.GameComponent.Common.Resource).GetField("_key", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(resource, alliance.ToString());
                    typeof(Mana.GameComponent.Common.Resource).GetField("_sprite", BindingFlags.Instance | BindingFlags.NonPublic)
                        .SetValue(resource, Resources.Load<Sprite>("ResourceStore/Alliance" + alliance));
                    list.Add(resource);
                }
            });
        }
    }
}
