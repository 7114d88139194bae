// The colosseum scene's file: the scene's modal windows, its windows (shut until shown), the star rows of the rank
// panel, the ranking and reward rows, the event's loss marks, the mission page, the alliance name sprites of the decks
// and the keys of its texts.
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Colosseum.Helper;
using Mana.GameComponent.Colosseum.UI.Reward;
using Mana.GameComponent.Colosseum.UI.Ranking;
using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        /// <summary>The windows the colosseum scene's modal window manager holds, each prefab named as its class.</summary>
        private static readonly Type[] s_colosseumWindows =
        {
            typeof(Mana.GameComponent.Common.UI.Matching.CommonMatchingModalWindow), typeof(Mana.GameComponent.Colosseum.UI.EventMatchRetryModalWindow),
            typeof(Mana.GameComponent.Common.UI.CommonModalWindow), typeof(Mana.GameComponent.Common.UI.Modal.ConfirmDeckModalWindow),
            typeof(Mana.GameComponent.Deck.UI.Modal.CardDetailModalWindow), typeof(Mana.GameComponent.Deck.UI.Modal.DeckBanCardListModalWindow),
            typeof(Mana.GameComponent.Achivement.UI.DescriptionModalWindow), typeof(Mana.GameComponent.Common.UI.Modal.SkillDetailModalWindow),
            // The mission page's: a mission's hint, its reward card's or guardian's detail.
            typeof(Mana.GameComponent.Mission.UI.MissionAdviceModalWindow), typeof(Mana.GameComponent.Common.UI.Modal.CommonCardDetailModalWindow),
            typeof(Mana.GameComponent.Common.UI.Modal.GuardianDetailModalWindow),
        };

        private static void Colosseum(SceneWiring wiring, GameObject root)
        {
            _ScreenTutorial(wiring);
            // The deck list the rank and event matches pick a deck on, as the deck scene holds it.
            _DeckScreens(wiring);
            // A window standing in the scene, shut until it is shown.
            Func<GameObject, object> Window(string name, Type type)
            {
                return go =>
                {
                    var child = SceneWiring.NewObject(name);
                    child.SetActive(false);
                    child.transform.SetParent(go.transform, false);
                    return wiring.Wire(child, type);
                };
            }

            // The one ranking window the transition controller opens and the match controllers fill.
            RankingWindow ranking = null;
            Func<GameObject, object> Ranking = go => ranking ?? (ranking = (RankingWindow)Window("RankingWindow", typeof(RankingWindow))(go));

            _ColosseumTexts(wiring, typeof(Mana.Scene.SceneRoot).Assembly.GetTypes().Where(t => t.Namespace != null && t.Namespace.StartsWith("Mana.GameComponent.Colosseum", StringComparison.Ordinal)));

            wiring
                .Override("ColosseumTransitionController._rankingWindow", Ranking)
                .Override("ColosseumRankMatchController._rankingWindow", Ranking)
                .Override("ColosseumEventMatchController._rankingWindow", Ranking)
                .Override("ColosseumTransitionController._pastEventMatchRankingWindow", Window("PastRankingWindow", typeof(PastRankingWindow)))
                .Override("ColosseumTransitionController._pastRankMatchRankingWindow", Window("PastRankMatchRankingWindow", typeof(PastRankMatchRankingWindow)))
                .Override("ColosseumTransitionController._rewardWindow", Window("RewardWindow", typeof(Mana.GameComponent.Colosseum.UI.Reward.RewardWindow)))
                // The alliance names of the decks.
                .Configure("ResourceStore", _AllianceNameSprites)
                .Override("ModalWindowManager._modalWindowPrefabList", go => s_colosseumWindows.Select(type => wiring.BuildPrefab(type)).ToList())
                // The rank panel's five stars.
                .Override("RankStarsContainer._rankStarsList", go => Enumerable.Range(1, 5).Select(i =>
                {
                    var slot = SceneWiring.NewObject("Star" + i);
                    slot.transform.SetParent(go.transform, false);
                    return (RankStar)wiring.Wire(slot, typeof(RankStar));
                }).ToList())
                // The rank match ranking's rows.
                .Prefab("RankMatchRankingContainer._rankingListBasePrefab", typeof(RankMatchRankingList))
                .Sibling("TextLocalization", typeof(UnityEngine.UI.Text));
            // The reward banner's window, its description.
            wiring.Prefab("DescriptionModalWindow._descriptionModalPrefab", typeof(Mana.GameComponent.Common.UI.Modal.AchievedDescriptionWindow));
            // The reward window's rows (RewardListBase, the S rank's SuperPlayerRewardListBase): three card slots with their
            // names and golden marks, the card and the item they spawn, the rank icon's picture.
            wiring
                .Override("RewardListBase._rewardCardList", go => Enumerable.Range(1, 3).Select(i => (RewardCard)_Child(wiring, go, "RewardCard" + i, typeof(RewardCard))).ToList())
                .Override("RewardListBase._cardNameTextList", go => Enumerable.Range(1, 3).Select(i => (UnityEngine.UI.Text)_Child(wiring, go, "CardName" + i, typeof(UnityEngine.UI.Text))).ToList())
                .Override("RewardListBase._goldenCardIconImageList", go => Enumerable.Range(1, 3).Select(i => (UnityEngine.UI.Image)_Child(wiring, go, "GoldenCardIcon" + i, typeof(UnityEngine.UI.Image))).ToList())
                .Prefab("RewardListBase._uiCardCommonPrefab", typeof(Mana.GameComponent.Common.UI.Card.CardCommon))
                .Prefab("RewardListBase._rewardItemBasePrefab", typeof(RewardItem))
                .Override("RewardListBase._rankIconImageObject", go => _Child(wiring, go, "RankIconImage", typeof(UnityEngine.UI.RawImage)).gameObject)
                // The event panel's three loss marks (a three-losses-end event).
                .Override("EventMatchContainer._loseNumIconObjects", go => Enumerable.Range(1, 3).Select(i => _Child(go, "LoseNumIcon" + i)).ToArray());
            // The mission page the main screen's mission button opens.
            _MissionPage(wiring);
        }

        /// <summary>
        /// Every text of the colosseum's screens (and of its results the main menu shows) carries a key of its own,
        /// COLOSSEUM_&lt;SCREEN&gt;_&lt;FIELD&gt; (RankMatchRankingList._userNameText: COLOSSEUM_RANK_MATCH_RANKING_LIST_USER_NAME_TEXT):
        /// a Text with its TextLocalization carrying the key the scene file sets.
        /// </summary>
        private static void _ColosseumTexts(SceneWiring wiring, IEnumerable<Type> screens)
        {
            string Upper(string name)
            {
                return System.Text.RegularExpressions.Regex.Replace(name.TrimStart('_'), "(?<=[a-z0-9])([A-Z])", "_$1").ToUpperInvariant();
            }
            foreach (var type in screens)
            {
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)
                    .Where(f => f.FieldType == typeof(TextLocalization)))
                {
                    string key = "COLOSSEUM_" + Upper(type.Name) + "_" + Upper(field.Name);
                    wiring.Override(type.Name + "." + field.Name, go =>
                    {
                        var child = SceneWiring.NewObject(field.Name.TrimStart('_'));
                        child.transform.SetParent(go.transform, false);
                        child.AddComponent<UnityEngine.UI.Text>();
                        var text = child.AddComponent<TextLocalization>();
                        typeof(TextLocalization).GetField("_localizationKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(text, key);
                        return text;
                    });
                }
            }
        }
    }
}
