using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mana.GameComponent.Battle;
using Mana.GameComponent.Battle.Controller;
using UnityEngine;

namespace Mana.Tests.BattleScene
{
    /// <summary>
    /// What the battle scene file and its prefabs hold, made up for the engine stand-in (there are no scene files):
    /// every serialized reference of the scene's objects gets an object of its kind, a prefab its main component
    /// (found by the project's naming), and objects the code fetches beside a component (GetComponent) are added.
    /// References that the scene links to one object (the controllers, a view two controllers name alike) share it.
    /// </summary>
    public static class BattleSceneFiller
    {
        private static GameObject s_prefabs;
        private static readonly Assembly s_game = typeof(BattleUI).Assembly;

        public static GameObject PrefabRoot
        {
            get
            {
                if (s_prefabs == null)
                {
                    s_prefabs = new GameObject("[prefabs]");
                    s_prefabs.SetActive(false);
                }
                return s_prefabs;
            }
        }

        private static Dictionary<string, Type> s_byName;
        private static readonly Dictionary<string, UnityEngine.Object> s_shared = new Dictionary<string, UnityEngine.Object>();

        /// <summary>Forgets the objects of the scene built before.</summary>
        public static void Reset()
        {
            s_shared.Clear();
            s_prefabs = null;
        }

        /// <summary>Prefabs whose main component the name does not tell.</summary>
        public static readonly Dictionary<string, Type> PrefabComponents = new Dictionary<string, Type>
        {
            { "_effectDamageNumberPrefab", typeof(Mana.GameComponent.Battle.UI.EffectNumberChanger) },
        };

        public static Type PrefabComponentType(string fieldName)
        {
            Type known;
            if (PrefabComponents.TryGetValue(fieldName, out known)) return known;
            if (s_byName == null)
            {
                s_byName = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                foreach (var t in s_game.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType))
                {
                    if (!s_byName.ContainsKey(t.Name)) s_byName[t.Name] = t;
                }
            }
            string n = fieldName.TrimStart('_');
            int i = n.IndexOf("Prefab", StringComparison.OrdinalIgnoreCase);
            if (i > 0) n = n.Substring(0, i);
            string noDigits = System.Text.RegularExpressions.Regex.Replace(n, "[0-9]", "");
            foreach (var candidate in new[] { n, n.StartsWith("ui", StringComparison.OrdinalIgnoreCase) ? n.Substring(2) : null, "UI" + n, noDigits })
            {
                Type found;
                if (candidate != null && s_byName.TryGetValue(candidate, out found)) return found;
            }
            // The longest type name the field name ends with (_selfFooBarPrefab holds a FooBar).
            return s_byName.Where(kv => kv.Key.Length >= 6 && noDigits.EndsWith(kv.Key, StringComparison.OrdinalIgnoreCase)).OrderByDescending(kv => kv.Key.Length).Select(kv => kv.Value).FirstOrDefault()
                // or the shortest type name that ends with it (_itemListCellPrefab holds a RollItemListCell).
                ?? s_byName.Where(kv => noDigits.Length >= 6 && kv.Key.EndsWith(noDigits, StringComparison.OrdinalIgnoreCase)).OrderBy(kv => kv.Key.Length).Select(kv => kv.Value).FirstOrDefault();
        }

        /// <summary>Components that the scene's objects of a kind carry beside it.</summary>
        public static readonly Dictionary<Type, Type[]> Companions = new Dictionary<Type, Type[]>
        {
            { typeof(Mana.GameComponent.Common.UI.UGUICustom.UIGameButton), new[] { typeof(Mana.GameComponent.Common.UI.PatternButton) } },
            { typeof(UnityEngine.UI.Text), new[] { typeof(Mana.GameComponent.Common.UI.UGUICustom.Hyphenation.Hyphenation), typeof(Mana.Library.Animation.AnimatorHandler) } },
            { typeof(Mana.GameComponent.Battle.UI.Menu.MenuButton), new[] { typeof(Collider) } },
            { typeof(Mana.GameComponent.Battle.UI.EffectNumberChanger), new[] { typeof(Mana.GameComponent.Common.UI.AnimationEventHandler) } },
            { typeof(UnityEngine.UI.RawImage), new[] { typeof(Mana.GameComponent.Common.UI.UGUICustom.UIRawImageSplitAlpha) } },
            { typeof(UnityEngine.UI.Image), new[] { typeof(Mana.GameComponent.Common.UI.UGUICustom.UIImageSplitAlpha) } },
        };

        public static void Fill(Component c, int depth)
        {
            Type[] companions;
            if (Companions.TryGetValue(c.GetType(), out companions))
            {
                foreach (var companionType in companions)
                {
                    if (c.gameObject.GetComponent(companionType) == null) c.gameObject.AddComponent(companionType);
                }
            }
            // Companions the prefabs carry on the same object by the project's naming (Foo with FooTouchHandler).
            Type companion;
            PrefabComponentType("_" + c.GetType().Name + "TouchHandlerPrefab");
            if (s_byName.TryGetValue(c.GetType().Name + "TouchHandler", out companion) && c.gameObject.GetComponent(companion) == null)
            {
                c.gameObject.AddComponent(companion);
            }
            if (depth > 7) return;
            // Engine components the object's code fetches from its own object (kept in unserialized fields:
            // _canvasGroup = GetComponent<CanvasGroup>()), as the prefab carries them.
            for (Type t = c.GetType(); t != null && t.Assembly == s_game; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetCustomAttribute<SerializeField>() != null) continue;
                    var ft = f.FieldType;
                    if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft.Namespace != null && (ft.Namespace.StartsWith("UnityEngine") || ft.Namespace == "Mana.Library.Animation" || ft.Name.StartsWith(c.GetType().Name)) && ft != typeof(Transform) && ft != typeof(RectTransform) && c.gameObject.GetComponent(ft) == null)
                    {
                        var added = c.gameObject.AddComponent(ft);
                        if (added != null && ft.Assembly == s_game) Fill(added, depth + 1);
                    }
                }
            }
            for (Type t = c.GetType(); t != null && t.Assembly == s_game; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        var list = (System.Collections.IList)(f.GetValue(c) ?? Activator.CreateInstance(f.FieldType));
                        if (list.Count == 0)
                        {
                            for (int i = 0; i < 10; i++) { var item = Make(f.FieldType.GetGenericArguments()[0], f.Name + i, c, depth); if (item != null) list.Add(item); }
                        }
                        f.SetValue(c, list);
                        continue;
                    }
                    if (f.FieldType.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var arr = f.GetValue(c) as Array;
                        if (arr == null || arr.Length == 0)
                        {
                            var et = f.FieldType.GetElementType();
                            var made = Array.CreateInstance(et, 10);
                            for (int i = 0; i < 10; i++) made.SetValue(Make(et, f.Name + i, c, depth), i);
                            f.SetValue(c, made);
                        }
                        continue;
                    }
                    if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                    {
                        // Serialized engine values (Gradient, AnimationCurve) hold their defaults.
                        if (f.FieldType.IsClass && f.FieldType.Namespace == "UnityEngine" && f.GetValue(c) == null && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                        {
                            f.SetValue(c, Activator.CreateInstance(f.FieldType));
                        }
                        continue;
                    }
                    if (f.GetValue(c) as UnityEngine.Object != null) continue;
                    var value = Make(f.FieldType, f.Name, c, depth);
                    if (value != null) f.SetValue(c, value);
                }
            }
        }

        /// <summary>A holder under the owner, so an object's parent is its own container (code walks up to it).</summary>
        private static Transform Holder(Component owner, string name)
        {
            var holder = new GameObject("[" + name + "]");
            holder.AddComponent<RectTransform>();
            holder.transform.SetParent(owner.transform);
            return holder.transform;
        }

        private static UnityEngine.Object Make(Type type, string name, Component owner, int depth)
        {
            if (type == typeof(GameObject))
            {
                bool isPrefab = name.ToLowerInvariant().Contains("prefab");
                var go = new GameObject(name);
                go.AddComponent<RectTransform>();
                go.transform.SetParent(isPrefab ? PrefabRoot.transform : Holder(owner, name));
                if (isPrefab)
                {
                    // The prefab's main component, by the project's naming (_fooBarPrefab holds a FooBar).
                    var main = PrefabComponentType(name) ?? typeof(Mana.Library.Animation.AnimatorHandler);
                    if (main == typeof(Mana.Library.Animation.AnimatorHandler))
                    {
                        // An effect prefab: its animator and its particle player.
                        go.AddComponent<Xft.XffectComponent>();
                    }
                    if (main != null)
                    {
                        var comp = go.AddComponent(main);
                        if (comp != null) Fill(comp, depth + 1);
                    }
                }
                return go;
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                var go = new GameObject(name);
                go.AddComponent<RectTransform>();
                go.transform.SetParent(Holder(owner, name));
                return type == typeof(RectTransform) ? (UnityEngine.Object)go.GetComponent<RectTransform>() : go.transform;
            }
            // One object behind the references that the scene links to the same thing: controllers by type, views
            // by type and field name (_selfGuardianPower of the guardian power controller and of the tool guide).
            string shareKey = type.Namespace == "Mana.GameComponent.Battle.Controller" ? type.FullName : type.FullName + "/" + name;
            UnityEngine.Object shared;
            bool shareable = type.Namespace != null && type.Namespace.StartsWith("Mana.GameComponent.Battle") && !typeof(Mana.Library.Animation.AnimatorHandler).IsAssignableFrom(type);
            if (shareable && s_shared.TryGetValue(shareKey, out shared) && shared != null)
            {
                return shared;
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var go = new GameObject(name);
                go.AddComponent<RectTransform>();
                go.transform.SetParent(Holder(owner, name));
                var comp = go.AddComponent(type);
                if (comp != null && Companions.ContainsKey(type) && !s_game.Equals(type.Assembly)) Fill(comp, depth + 1);
                if (comp is UnityEngine.UI.Graphic graphic && graphic.material == null) graphic.material = new Material(Shader.Find("UI/Default"));
                // Number labels hold a number as authored (the code parses them back).
                if (comp is UnityEngine.UI.Text label && System.Text.RegularExpressions.Regex.IsMatch(name, "Cost|Num|Life|Power|Mana|Count", System.Text.RegularExpressions.RegexOptions.IgnoreCase)) label.text = "0";
                if (comp != null && shareable) s_shared[shareKey] = comp;
                if (comp != null) Fill(comp, depth + 1);
                return comp;
            }
            if (!typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                return (UnityEngine.Object)Activator.CreateInstance(type);
            }
            return null;
        }
    }
}
