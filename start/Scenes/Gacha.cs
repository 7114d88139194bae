// The gacha scene's file: its states on the root (GachaStateBase reads GachaRoot from its own object), the
// backgrounds, the rarity tabs and odds texts of the card lot list, the prefabs of its fields, its modal window list,
// and the keys of the draw confirm's texts.
using System.Collections.Generic;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Gacha.UI;
using Mana.GameComponent.Gacha.UI.Modal;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        /// <summary>The gacha's states sit on the root beside GachaRoot.</summary>
        private static readonly bool GachaStatesOnRoot = true;

        private static void Gacha(SceneWiring wiring, GameObject root)
        {
            _ScreenTutorial(wiring);
            wiring.Sibling("Text", typeof(TextLocalization));
            // The backgrounds, in BgType order; the temple's holds the dust image.
            wiring.Override("GachaBgContainer._bgObjectList", owner => new List<GameObject>
            {
                _Child(owner, "Default"),
                _Child(owner, "GachaTemple").AddComponent<RawImage>().gameObject,
                _Child(owner, "Black"),
            });
            // The card lot list: four rarity tabs for the normal lot, three for the assured one, one tab group each;
            // the odds of each rarity above the list.
            wiring.Override("GachaCardLotListController._normalRarityTabList", owner => _GachaTabs(wiring, owner, "NormalRarityTab", 4));
            wiring.Override("GachaCardLotListController._assuranceRarityTabList", owner => _GachaTabs(wiring, owner, "AssuranceRarityTab", 3));
            wiring.Override("GachaCardLotListContainer._normalRarityLotTextList", owner => _GachaTexts(owner, "NormalRarityLot", 4));
            wiring.Override("GachaCardLotListContainer._assuranceRarityLotTextList", owner => _GachaTexts(owner, "AssuranceRarityLot", 3));
            wiring.Prefab("GachaCardLotListContainer._cardListPrefab", typeof(CardLotListContainer));
            // The result's count of each rarity (indexed by rarity) and its prefabs.
            wiring.Override("GachaResultContainer._executeButton", owner => wiring.Build<GachaPatternButton>("ExecuteButton", owner.transform).GetComponent<UIGameButton>());
            wiring.Override("GachaResultContainer._rarityConteinerList", owner => _GachaTexts(owner, "Rarity", 6));
            wiring.Prefab("GachaResultContainer._allianceContainerPrefab", typeof(Mana.GameComponent.Achivement.UI.RewardAllianceContainer));
            _GachaCardOpening(wiring);
            // The feature cards of a detail page.
            wiring.Prefab("GachaDetailController._cardDetailPrefab", typeof(CardDetailCommon));
            // The window a feature card or a drawn card opens on a tap, listing what its text refers to.
            wiring.Override("ModalWindowManager._modalWindowPrefabList", _ => new List<GameObject> { wiring.BuildPrefab(typeof(SkillDetailModalWindow)) });
            // Its rows (a card's, a keyword's) lay their description out by the text's Hyphenation.
            foreach (var row in new[] { "SkillDetailBaseContainer", "SkillDetailKeywordBaseContainer" })
            {
                wiring.Override(row + "._descriptionText", owner =>
                {
                    GameObject text = _Child(owner, "DescriptionText");
                    text.AddComponent<Mana.GameComponent.Common.UI.UGUICustom.Hyphenation.Hyphenation>();
                    return wiring.Wire(text, typeof(Text));
                });
            }
            // The draw's windows wait hidden until shown.
            wiring.Override("GachaSceneController._gachaConfirmModalWindow", owner => _GachaHidden(wiring.Build<GachaConfirmModalWindow>("GachaConfirmModalWindow", owner.transform)));
            wiring.Override("GachaSceneController._gemErrorModalWindow", owner => _GachaHidden(wiring.Build<GemErrorModalWindow>("GemErrorModalWindow", owner.transform)));
            // The confirm's comment: the price and the count of draws.
            wiring.Override("GachaConfirmModalWindow._commentText", owner => _GachaLocalized(owner, "CommentText", "GACHA_MODAL_CONFIRM_COMMENT"));
            // The gem shop the gem shortage opens.
            _GemShop(wiring);
        }

        /// <summary>
        /// The card shown after the draw's movie (the gacha scene's and the card opening test scene's): its alliance,
        /// and for each rarity (from common, rank-up legendary last) the rarity's text and effect, each animated from a
        /// child of the name the code looks up.
        /// </summary>
        private static void _GachaCardOpening(SceneWiring wiring)
        {
            wiring.Prefab("GachaMovieResultCardDetailContainer._allianceContainerPrefab", typeof(Mana.GameComponent.Achivement.UI.RewardAllianceContainer));
            wiring.Override("GachaMovieResultCardDetailContainer._cardRarityTextPrefabList", owner => _GachaAnimatedPrefabs(wiring, "GachaTextAnimatorRoot"));
            wiring.Override("GachaMovieResultCardDetailContainer._cardEffectPrefabList", owner => _GachaAnimatedPrefabs(wiring, "GachaCardEffectAnimatorRoot"));
            // The alliance letters (the icon store of the alliance container), a blank picture for each alliance id.
            wiring.Configure("ResourceStore", _AllianceNameSprites);
        }


        /// <summary>The tabs of one lot, in one tab group.</summary>
        private static List<RarityTab> _GachaTabs(SceneWiring wiring, GameObject owner, string name, int count)
        {
            TabGroup group = _Child(owner, name).AddComponent<TabGroup>();
            var tabs = new List<RarityTab>();
            for (int i = 0; i < count; i++)
            {
                GameObject go = _Child(group.gameObject, name + i);
                go.SetActive(false);
                RarityTab tab = go.AddComponent<RarityTab>();
                typeof(Tab).GetField("_group", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(tab, group);
                wiring.Wire(go, typeof(RarityTab));
                go.SetActive(true);
                tabs.Add(tab);
            }
            return tabs;
        }

        /// <summary>Six prefabs (one a rarity animation), each with the animated child named so.</summary>
        private static List<GameObject> _GachaAnimatedPrefabs(SceneWiring wiring, string childName)
        {
            var prefabs = new List<GameObject>();
            for (int i = 0; i < 6; i++)
            {
                GameObject prefab = wiring.BuildPrefab(typeof(Mana.Library.Animation.AnimatorHandler));
                _Child(prefab, childName).AddComponent<Mana.Library.Animation.AnimatorHandler>();
                prefabs.Add(prefab);
            }
            return prefabs;
        }

        private static List<Text> _GachaTexts(GameObject owner, string name, int count)
        {
            var texts = new List<Text>();
            for (int i = 0; i < count; i++)
            {
                texts.Add(_Child(owner, name + i).AddComponent<Text>());
            }
            return texts;
        }

        private static T _GachaHidden<T>(T component) where T : Component
        {
            component.gameObject.SetActive(false);
            return component;
        }

        /// <summary>A text with its localization key.</summary>
        private static TextLocalization _GachaLocalized(GameObject owner, string name, string key)
        {
            GameObject go = _Child(owner, name);
            go.AddComponent<Text>();
            TextLocalization text = go.AddComponent<TextLocalization>();
            typeof(TextLocalization).GetField("_localizationKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(text, key);
            return text;
        }
    }
}
