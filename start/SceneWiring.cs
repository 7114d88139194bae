// The scene file's part of the host: a scene's controllers are built with their serialized references filled, since
// there are no scene files (the start and the tests stand their scenes up with it).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Mana.Start
{
    /// <summary>
    /// Stands a screen up the way a scene file would, without the scene file: a component on a new game object,
    /// each of its serialized references to another component filled with a child object that holds one (and so
    /// on down), references to plain game objects with empty children, prefab references with inactive objects
    /// outside the scene holding the component the test names for them. Everything is built inactive and
    /// switched on at the end, so Awake runs once the references are in place, as when a scene loads.
    /// </summary>
    public sealed class SceneWiring
    {
        private readonly Dictionary<string, Type> _prefabComponents = new Dictionary<string, Type>();
        private readonly Dictionary<string, Func<GameObject, object>> _overrides = new Dictionary<string, Func<GameObject, object>>();
        private readonly List<GameObject> _prefabs = new List<GameObject>();
        private readonly Dictionary<KeyValuePair<Transform, Type>, Component> _shared = new Dictionary<KeyValuePair<Transform, Type>, Component>();

        public int MaxDepth { get; set; } = 8;

        private readonly HashSet<Type> _ownReferenceTypes = new HashSet<Type>();

        /// <summary>
        /// A reference of one of these types points at the component the object itself holds, when it holds one (as a
        /// card tile's flick, event trigger and button are on the tile).
        /// </summary>
        public SceneWiring OwnReference(params Type[] types)
        {
            foreach (var type in types)
            {
                _ownReferenceTypes.Add(type);
            }
            return this;
        }

        /// <summary>
        /// What a screen object of the game has beside its script (the scripts look them up with GetComponent).
        /// </summary>
        private static readonly Type[] _CommonSiblings = { typeof(CanvasGroup), typeof(UnityEngine.UI.LayoutElement), typeof(Animator), typeof(Mana.Library.Animation.AnimatorHandler) };

        private readonly Dictionary<string, Action<object>> _configure = new Dictionary<string, Action<object>>();

        /// <summary>
        /// Each new object of this type (a scriptable object: an asset the scene file would name) is set up so.
        /// </summary>
        public SceneWiring Configure(string typeName, Action<object> configure)
        {
            _configure[typeName] = configure;
            return this;
        }

        private readonly Dictionary<string, List<Type>> _siblings = new Dictionary<string, List<Type>>();

        /// <summary>
        /// An object holding a component of this type also holds these (for the GetComponent calls of its script).
        /// </summary>
        public SceneWiring Sibling(string componentTypeName, params Type[] types)
        {
            List<Type> list;
            if (!_siblings.TryGetValue(componentTypeName, out list))
            {
                list = new List<Type>();
                _siblings[componentTypeName] = list;
            }
            list.AddRange(types);
            return this;
        }

        /// <summary>
        /// Buttons that hold their label beneath them (a Text with its TextLocalization): the common window's, whose
        /// texts CommonModalWindow.Show sets by key.
        /// </summary>
        private static readonly HashSet<string> _LabelledButtons = new HashSet<string> { "CommonModalWindow._okButton", "CommonModalWindow._cancelButton" };

        private static int _prefabCount;

        /// <summary>
        /// A prefab: an object outside the scene (no messages) that Instantiate copies into it.
        /// </summary>
        private static GameObject _NewPrefab(string name)
        {
            var prefab = Resources.Load<GameObject>("SceneWiring/" + (++_prefabCount) + "/" + name);
            prefab.AddComponent<RectTransform>();
            return prefab;
        }

        /// <summary>
        /// A UI object (with a RectTransform, as everything under a canvas has).
        /// </summary>
        public static GameObject NewObject(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            return go;
        }

        /// <summary>
        /// The prefab that "Owner._fieldName" names gets a component of this type (built and wired like the rest).
        /// </summary>
        public SceneWiring Prefab(string ownerAndField, Type componentType)
        {
            _prefabComponents[ownerAndField] = componentType;
            return this;
        }

        /// <summary>
        /// "Owner._fieldName" gets what the factory gives (called with the owner's game object).
        /// </summary>
        public SceneWiring Override(string ownerAndField, Func<GameObject, object> factory)
        {
            _overrides[ownerAndField] = factory;
            return this;
        }

        public T Build<T>(string name, Transform parent = null, Type type = null) where T : Component
        {
            var go = NewObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            var component = (T)_Add(go, type ?? typeof(T), 0);
            go.SetActive(true);
            return component;
        }

        /// <summary>
        /// A prefab (outside the scene) named like its component type, holding one wired component.
        /// </summary>
        public GameObject BuildPrefab(Type componentType)
        {
            var prefab = _NewPrefab(componentType.Name);
            _Add(prefab, componentType, 0);
            _prefabs.Add(prefab);
            return prefab;
        }

        /// <summary>
        /// Adds a component to an existing (inactive) object and wires it.
        /// </summary>
        public Component Wire(GameObject go, Type type)
        {
            return _Add(go, type, 0);
        }

        private readonly HashSet<KeyValuePair<GameObject, Type>> _adding = new HashSet<KeyValuePair<GameObject, Type>>();

        private Component _Add(GameObject go, Type type, int depth)
        {
            // Two components that require each other: the one being added is not required again.
            _adding.Add(new KeyValuePair<GameObject, Type>(go, type));
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && go.GetComponent(required) == null && !_adding.Contains(new KeyValuePair<GameObject, Type>(go, required)))
                    {
                        _Add(go, required, depth + 1);
                    }
                }
            }
            _adding.Remove(new KeyValuePair<GameObject, Type>(go, type));
            var component = go.GetComponent(type) ?? go.AddComponent(type);
            if (typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                foreach (var sibling in _CommonSiblings)
                {
                    if (go.GetComponent(sibling) == null)
                    {
                        _Add(go, sibling, MaxDepth);
                    }
                }
                List<Type> siblings;
                if (_siblings.TryGetValue(type.Name, out siblings))
                {
                    foreach (var sibling in siblings)
                    {
                        if (go.GetComponent(sibling) == null)
                        {
                            _Add(go, sibling, depth + 1);
                        }
                    }
                }
            }
            if (depth < MaxDepth)
            {
                _Fill(component, depth);
            }
            return component;
        }

        private void _Fill(Component component, int depth)
        {
            for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.GetCustomAttribute<SerializeField>() != null;
                    if (!serialized || field.IsInitOnly || field.IsNotSerialized)
                    {
                        continue;
                    }
                    string key = t.Name + "." + field.Name;
                    Func<GameObject, object> factory;
                    if (_overrides.TryGetValue(key, out factory))
                    {
                        field.SetValue(component, factory(component.gameObject));
                        continue;
                    }
                    object current = field.GetValue(component);
                    if (current != null && !(current is UnityEngine.Object && !(UnityEngine.Object)current))
                    {
                        continue;
                    }
                    object value = _Create(component, field, key, depth);
                    if (value != null)
                    {
                        field.SetValue(component, value);
                    }
                }
            }
        }

        /// <summary>
        /// A scriptable object's lists start empty, as a new asset's do.
        /// </summary>
        private static void _FillPlain(object target)
        {
            for (Type t = target.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(target) == null && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        field.SetValue(target, Activator.CreateInstance(field.FieldType));
                    }
                }
            }
        }

        private static readonly string[] _OnePerSceneSuffixes = { "Container", "ContainerList", "Controller", "Manager", "Header", "Footer" };

        /// <summary>
        /// A screen has one of each of its containers, controllers, managers, header and footer: every reference
        /// to one in the scene (or in the prefab) points at the same object, as in the scene file.
        /// </summary>
        private static bool _IsOnePerScene(Type type)
        {
            if (type.Assembly != typeof(Mana.Library.Animation.AnimatorHandler).Assembly)
            {
                return false;
            }
            foreach (var suffix in _OnePerSceneSuffixes)
            {
                if (type.Name.EndsWith(suffix, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        private static Dictionary<string, Type> _componentTypesByName;

        /// <summary>
        /// "_manaCurveItemPrefab" names a prefab of ManaCurveItem: the component type of the game named like the
        /// field, if there is one.
        /// </summary>
        private static Type _TypeNamedLike(string fieldName)
        {
            if (!fieldName.EndsWith("Prefab", StringComparison.Ordinal))
            {
                return null;
            }
            if (_componentTypesByName == null)
            {
                _componentTypesByName = new Dictionary<string, Type>();
                foreach (var type in typeof(Mana.Library.Animation.AnimatorHandler).Assembly.GetTypes())
                {
                    if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericTypeDefinition)
                    {
                        _componentTypesByName[type.Name] = type;
                    }
                }
            }
            string name = fieldName.TrimStart('_');
            name = name.Substring(0, name.Length - "Prefab".Length);
            if (name.Length == 0)
            {
                return null;
            }
            name = char.ToUpperInvariant(name[0]) + name.Substring(1);
            Type found;
            if (_componentTypesByName.TryGetValue(name, out found))
            {
                return found;
            }
            // "_worldElements3Prefab": one of several layouts of WorldElements.
            return _componentTypesByName.TryGetValue(name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9'), out found) ? found : null;
        }

        private object _Create(Component owner, FieldInfo field, string key, int depth)
        {
            Type type = field.FieldType;
            if (type == typeof(GameObject))
            {
                Type prefabComponent;
                if (_prefabComponents.TryGetValue(key, out prefabComponent) || (prefabComponent = _TypeNamedLike(field.Name)) != null)
                {
                    var prefab = _NewPrefab(field.Name);
                    _Add(prefab, prefabComponent, depth + 1);
                    _prefabs.Add(prefab);
                    return prefab;
                }
                if (field.Name.EndsWith("Prefab", StringComparison.Ordinal))
                {
                    var bare = _NewPrefab(field.Name);
                    _prefabs.Add(bare);
                    return bare;
                }
                var child = NewObject(field.Name);
                child.transform.SetParent(owner.transform, false);
                return child;
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                var child = NewObject(field.Name);
                child.transform.SetParent(owner.transform, false);
                List<Type> siblings;
                if (_siblings.TryGetValue("Transform", out siblings))
                {
                    foreach (var sibling in siblings)
                    {
                        _Add(child, sibling, depth + 1);
                    }
                }
                return child.transform;
            }
            if (type == typeof(UnityEngine.UI.Graphic) || type == typeof(UnityEngine.UI.MaskableGraphic))
            {
                type = typeof(UnityEngine.UI.Image);
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericTypeDefinition)
            {
                Component shared;
                if (_shared.TryGetValue(new KeyValuePair<Transform, Type>(owner.transform.root, type), out shared))
                {
                    // Named again from elsewhere: it stands above both owners, where the scene holds it (not in a shut
                    // window that named it first).
                    Transform above = shared.transform.parent;
                    Component[] ownerPath = owner.gameObject.GetComponentsInParent(typeof(Transform), true);
                    while (Array.IndexOf(ownerPath, above) < 0)
                    {
                        above = above.parent;
                    }
                    if (above != shared.transform.parent)
                    {
                        shared.transform.SetParent(above, false);
                    }
                    return shared;
                }
                // A reference to a component the object itself holds (its flick, its button) points at that one, for the
                // types the caller names so.
                var own = _ownReferenceTypes.Contains(type) ? owner.GetComponent(type) : null;
                if (own != null && own != owner)
                {
                    return own;
                }
                var child = NewObject(field.Name);
                child.transform.SetParent(owner.transform, false);
                var created = _Add(child, type, depth + 1);
                if (_LabelledButtons.Contains(key))
                {
                    var label = NewObject("Label");
                    label.transform.SetParent(child.transform, false);
                    _Add(label, typeof(Mana.GameComponent.Common.UI.UGUICustom.TextLocalization), depth + 2);
                }
                if (_IsOnePerScene(type))
                {
                    _shared[new KeyValuePair<Transform, Type>(owner.transform.root, type)] = created;
                }
                return created;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var asset = ScriptableObject.CreateInstance(type);
                _FillPlain(asset);
                Action<object> configure;
                if (_configure.TryGetValue(type.Name, out configure))
                {
                    configure(asset);
                }
                return asset;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            return null;
        }
    }
}
