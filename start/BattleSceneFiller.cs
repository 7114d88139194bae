// What the battle scene file and its prefabs hold, made up for the engine stand-in (there are no scene files); the
// start's battle and the battle scene tests build the scene with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mana.GameComponent.Battle;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;

namespace Mana.Start
{
    /// <summary>
    /// What the battle scene file and its prefabs hold: each serialized reference gets an object of its kind (a
    /// prefab the component its name tells, or the one its table names where the name does not tell it; the keys of its
    /// texts),
    /// the engine components a script fetches from its own object are added,
    /// and references the scene links to one object (the controllers, a view two controllers name alike) share it.
    /// </summary>
    public sealed class BattleSceneFiller
    {
        private static readonly Assembly s_game = typeof(BattleUI).Assembly;

        private readonly Dictionary<string, UnityEngine.Object> _shared = new Dictionary<string, UnityEngine.Object>();
        private readonly Dictionary<string, Type> _componentsByName = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private GameObject _prefabs;

        private static readonly Dictionary<Type, Type[]> s_companions = new Dictionary<Type, Type[]>
        {
            { typeof(Mana.GameComponent.Common.UI.UGUICustom.UIGameButton), new[] { typeof(Mana.GameComponent.Common.UI.PatternButton) } },
            { typeof(UnityEngine.UI.Text), new[] { typeof(Mana.GameComponent.Common.UI.UGUICustom.Hyphenation.Hyphenation), typeof(Mana.Library.Animation.AnimatorHandler) } },
            { typeof(Mana.GameComponent.Battle.UI.Menu.MenuButton), new[] { typeof(Collider) } },
            { typeof(Mana.GameComponent.Battle.UI.EffectNumberChanger), new[] { typeof(Mana.GameComponent.Common.UI.AnimationEventHandler) } },
            { typeof(UnityEngine.UI.RawImage), new[] { typeof(Mana.GameComponent.Common.UI.UGUICustom.UIRawImageSplitAlpha) } },
            { typeof(UnityEngine.UI.Image), new[] { typeof(Mana.GameComponent.Common.UI.UGUICustom.UIImageSplitAlpha) } },
        };

        /// <summary>
        /// Prefabs whose names tell not the component the code gets from them: the damage, heal and divide numbers; the
        /// win and lose modals; the result modals the result helpers create (the tutorial's shows its description window);
        /// the story result's reward window and the description window's page (its first-clear description, the
        /// tutorial's result); the draw penalty; the battle log's target row for 17 targets or more; the induction windows.
        /// </summary>
        private static readonly Dictionary<string, Type> s_prefabComponents = new Dictionary<string, Type>
        {
            { "_effectDamageNumberPrefab", typeof(Mana.GameComponent.Battle.UI.EffectNumberChanger) },
            { "_effectHealNumberPrefab", typeof(Mana.GameComponent.Battle.UI.EffectNumberChanger) },
            { "_effectDivideNumberPrefab", typeof(Mana.GameComponent.Battle.UI.EffectNumberChanger) },
            { "_winModalPrefab", typeof(Mana.GameComponent.Battle.UI.Result.BattleResultModal) },
            { "_loseModalPrefab", typeof(Mana.GameComponent.Battle.UI.Result.BattleResultModal) },
            { "_arenaMatchBattleResultModalPrefab", typeof(Mana.GameComponent.Battle.UI.Result.ArenaBattleResultModal) },
            { "_freeMatchBattleResultModalPrefab", typeof(Mana.GameComponent.Battle.UI.Result.FreeBattleResultModal) },
            { "_privateMatchBattleResultModalPrefab", typeof(Mana.GameComponent.Battle.UI.Result.PrivateBattleResultModal) },
            { "_tutorialBattleResultModalPrefab", typeof(Mana.GameComponent.Achivement.UI.DescriptionModalWindow) },
            { "_achievementWindowPrefab", typeof(Mana.GameComponent.Achivement.UI.AchievedWindow) },
            { "_descriptionModalPrefab", typeof(Mana.GameComponent.Common.UI.Modal.AchievedDescriptionWindow) },
            { "_drawPenaltyEffectPrefab", typeof(Mana.GameComponent.Battle.UI.Hand.DrawPenalty) },
            { "_targetListMaxNumItemPrefab", typeof(Mana.GameComponent.Battle.BattleLog.TargetListItem) },
            { "_inductionByCharacterModalWindowPrefab", typeof(Mana.GameComponent.Common.UI.InductionModalWindow) },
            { "_inductionByDescriptionModalWindowPrefab", typeof(Mana.GameComponent.Common.UI.InductionModalWindow) },
        };

        /// <summary>The keys of the texts the scene's prefabs show (the event match result's event, league, wins and losses).</summary>
        private static readonly Dictionary<string, string> s_textKeys = new Dictionary<string, string>
        {
            { "EventMatchBattleResultModal._eventNameText", "BATTLE_SCENE_RESULT_EVENT_MATCH_EVENT_NAME" },
            { "EventMatchBattleResultModal._rankNameText", "BATTLE_SCENE_RESULT_EVENT_MATCH_LEAGUE_NAME" },
            { "EventMatchBattleResultModal._winLoseNumText", "BATTLE_SCENE_RESULT_EVENT_MATCH_WIN_LOSE_NUM" },
        };

        /// <summary>The event match result's win and loss count sits in the result container of a normal event (hidden for the other kinds).</summary>
        private static readonly (string Owner, string Part, string Container)[] s_inside =
        {
            ("EventMatchBattleResultModal", "_winLoseNumText", "_eventResultContainerGameObject"),
        };

        /// <summary>Object arrays the scene holds at the length the code counts, off until the code lights them (the event result's
        /// loss marks, one a loss of the three-losses event); the others hold ten.</summary>
        private static readonly Dictionary<string, int> s_marks = new Dictionary<string, int>
        {
            { "EventMatchBattleResultModal._loseNumIconForThreeTimesLoseEnd", (int)typeof(Mana.GameComponent.Battle.UI.Result.EventMatchBattleResultModal)
                .GetField("RESET_NUM_FOR_THREE_TIMES_LOSE_END_EVENT", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null) },
        };

        public BattleSceneFiller()
        {
            foreach (var t in s_game.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType))
            {
                if (!_componentsByName.ContainsKey(t.Name))
                {
                    _componentsByName[t.Name] = t;
                }
            }
        }

        /// <summary>The component a prefab field holds, by the project's naming (_fooBarPrefab holds a FooBar).</summary>
        private Type _PrefabComponent(string fieldName)
        {
            Type named;
            if (s_prefabComponents.TryGetValue(fieldName, out named))
            {
                return named;
            }
            string n = fieldName.TrimStart('_');
            int i = n.IndexOf("Prefab", StringComparison.OrdinalIgnoreCase);
            if (i > 0)
            {
                n = n.Substring(0, i);
            }
            string noDigits = System.Text.RegularExpressions.Regex.Replace(n, "[0-9]", "");
            Type found;
            foreach (var candidate in new[] { n, n.StartsWith("ui", StringComparison.OrdinalIgnoreCase) ? n.Substring(2) : null, "UI" + n, noDigits })
            {
                if (candidate != null && _componentsByName.TryGetValue(candidate, out found))
                {
                    return found;
                }
            }
            return _componentsByName.Where(kv => kv.Key.Length >= 6 && noDigits.EndsWith(kv.Key, StringComparison.OrdinalIgnoreCase)).OrderByDescending(kv => kv.Key.Length).Select(kv => kv.Value).FirstOrDefault()
                ?? _componentsByName.Where(kv => noDigits.Length >= 6 && kv.Key.EndsWith(noDigits, StringComparison.OrdinalIgnoreCase)).OrderBy(kv => kv.Key.Length).Select(kv => kv.Value).FirstOrDefault();
        }

        public void Fill(Component c, int depth)
        {
            Type[] companions;
            if (s_companions.TryGetValue(c.GetType(), out companions))
            {
                foreach (var companionType in companions.Where(t => c.gameObject.GetComponent(t) == null))
                {
                    c.gameObject.AddComponent(companionType);
                }
            }
            Type touchHandler;
            if (_componentsByName.TryGetValue(c.GetType().Name + "TouchHandler", out touchHandler) && c.gameObject.GetComponent(touchHandler) == null)
            {
                c.gameObject.AddComponent(touchHandler);
            }
            if (depth > 7)
            {
                return;
            }
            var own = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = c.GetType(); t != null && t.Assembly == s_game; t = t.BaseType)
            {
                // Engine components kept in unserialized fields (_canvasGroup = GetComponent<CanvasGroup>()).
                foreach (var f in t.GetFields(own).Where(f => f.GetCustomAttribute<SerializeField>() == null))
                {
                    var ft = f.FieldType;
                    if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft.Namespace != null && ft != typeof(Transform) && ft != typeof(RectTransform)
                        && (ft.Namespace.StartsWith("UnityEngine") || ft.Namespace == "Mana.Library.Animation" || ft.Name.StartsWith(c.GetType().Name)) && c.gameObject.GetComponent(ft) == null)
                    {
                        var added = c.gameObject.AddComponent(ft);
                        if (added != null && ft.Assembly == s_game)
                        {
                            Fill(added, depth + 1);
                        }
                    }
                }
            }
            for (Type t = c.GetType(); t != null && t.Assembly == s_game; t = t.BaseType)
            {
                foreach (var f in t.GetFields(own | BindingFlags.Public).Where(f => f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                {
                    var ft = f.FieldType;
                    if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(UnityEngine.Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
                    {
                        var list = (IList)(f.GetValue(c) ?? Activator.CreateInstance(ft));
                        for (int i = 0, count = list.Count == 0 ? 10 : 0; i < count; i++)
                        {
                            var item = _Make(ft.GetGenericArguments()[0], f.Name + i, c, depth);
                            if (item != null)
                            {
                                list.Add(item);
                            }
                        }
                        f.SetValue(c, list);
                    }
                    else if (ft.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        var array = f.GetValue(c) as Array;
                        if (array == null || array.Length == 0)
                        {
                            int marks;
                            bool isMarks = s_marks.TryGetValue(t.Name + "." + f.Name, out marks);
                            array = Array.CreateInstance(ft.GetElementType(), isMarks ? marks : 10);
                            for (int i = 0; i < array.Length; i++)
                            {
                                var item = _Make(ft.GetElementType(), f.Name + i, c, depth);
                                if (isMarks)
                                {
                                    ((GameObject)item).SetActive(false);
                                }
                                array.SetValue(item, i);
                            }
                            f.SetValue(c, array);
                        }
                    }
                    else if (!typeof(UnityEngine.Object).IsAssignableFrom(ft))
                    {
                        // Serialized engine values (Gradient, AnimationCurve) hold their defaults.
                        if (ft.IsClass && ft.Namespace == "UnityEngine" && f.GetValue(c) == null && ft.GetConstructor(Type.EmptyTypes) != null)
                        {
                            f.SetValue(c, Activator.CreateInstance(ft));
                        }
                    }
                    else if (f.GetValue(c) as UnityEngine.Object == null)
                    {
                        var value = _Make(ft, f.Name, c, depth);
                        if (value != null)
                        {
                            f.SetValue(c, value);
                        }
                        string key;
                        if (value is TextLocalization && s_textKeys.TryGetValue(t.Name + "." + f.Name, out key))
                        {
                            typeof(TextLocalization).GetField("_localizationKey", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(value, key);
                        }
                    }
                }
            }
            // Parts that sit inside another part of their owner (shown and hidden with it).
            foreach (var inside in s_inside.Where(p => p.Owner == c.GetType().Name))
            {
                var part = (Component)c.GetType().GetField(inside.Part, own).GetValue(c);
                part.transform.SetParent(((GameObject)c.GetType().GetField(inside.Container, own).GetValue(c)).transform);
            }
        }

        private static GameObject _UIObject(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent);
            return go;
        }

        /// <summary>A holder under the owner, so an object's parent is its own container (code walks up to it).</summary>
        private static Transform _Holder(Component owner, string name)
        {
            return _UIObject("[" + name + "]", owner.transform).transform;
        }

        private UnityEngine.Object _Make(Type type, string name, Component owner, int depth)
        {
            if (type == typeof(GameObject))
            {
                if (!name.ToLowerInvariant().Contains("prefab"))
                {
                    return _UIObject(name, _Holder(owner, name));
                }
                if (_prefabs == null)
                {
                    _prefabs = new GameObject("[prefabs]");
                    _prefabs.SetActive(false);
                }
                var prefab = _UIObject(name, _prefabs.transform);
                var main = _PrefabComponent(name) ?? typeof(Mana.Library.Animation.AnimatorHandler);
                if (main == typeof(Mana.Library.Animation.AnimatorHandler))
                {
                    // An effect prefab: its animator and its particle player.
                    prefab.AddComponent<Xft.XffectComponent>();
                }
                var mainComponent = prefab.AddComponent(main);
                if (mainComponent != null)
                {
                    Fill(mainComponent, depth + 1);
                }
                return prefab;
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                var go = _UIObject(name, _Holder(owner, name));
                return type == typeof(RectTransform) ? (UnityEngine.Object)go.GetComponent<RectTransform>() : go.transform;
            }
            string shareKey = type.Namespace == "Mana.GameComponent.Battle.Controller" ? type.FullName : type.FullName + "/" + name;
            bool shareable = type.Namespace != null && type.Namespace.StartsWith("Mana.GameComponent.Battle") && !typeof(Mana.Library.Animation.AnimatorHandler).IsAssignableFrom(type)
                && (_prefabs == null || owner.transform.root != _prefabs.transform);
            UnityEngine.Object shared;
            if (shareable && _shared.TryGetValue(shareKey, out shared) && shared != null)
            {
                return shared;
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var comp = _UIObject(name, _Holder(owner, name)).AddComponent(type);
                if (comp == null)
                {
                    return null;
                }
                if (s_companions.ContainsKey(type) && type.Assembly != s_game)
                {
                    Fill(comp, depth + 1);
                }
                var graphic = comp as UnityEngine.UI.Graphic;
                if (graphic != null && graphic.material == null)
                {
                    graphic.material = new Material(Shader.Find("UI/Default"));
                }
                // Number labels hold a number as authored (the code parses them back).
                var label = comp as UnityEngine.UI.Text;
                if (label != null && System.Text.RegularExpressions.Regex.IsMatch(name, "Cost|Num|Life|Power|Mana|Count", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    label.text = "0";
                }
                if (shareable)
                {
                    _shared[shareKey] = comp;
                }
                Fill(comp, depth + 1);
                return comp;
            }
            if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                return (UnityEngine.Object)Activator.CreateInstance(type);
            }
            return null;
        }

        /// <summary>The board: the cells of both fields under their containers, numbered as the scene numbers them.</summary>
        public void AddFieldCells(BattleUI ui)
        {
            var fieldCardController = ui.GetFieldCardController();
            foreach (var field in new[] { "_selfFieldCellContainer", "_opponentFieldCellContainer" })
            {
                var container = (GameObject)typeof(FieldCardController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fieldCardController);
                for (uint index = 0; index < Mana.Model.Config.FIELD_CARD_NUM; index++)
                {
                    var cellObject = new GameObject("Cell" + index);
                    cellObject.AddComponent<RectTransform>();
                    cellObject.transform.SetParent(container.transform);
                    var cell = cellObject.AddComponent<FieldCell>();
                    typeof(FieldCell).GetField("_fieldIndex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cell, index);
                    typeof(FieldCell).GetField("_isSelfField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cell, field == "_selfFieldCellContainer");
                    Fill(cell, 1);
                }
            }
        }
    }
}
