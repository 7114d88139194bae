// The start: does the host's part of a Unity player for one scene. It creates the scene's root
// GameObject with its root class (a SceneRoot, PreProcessManager or a test scene's root), a child holding the
// scene's state machine and the states found in the scene's GameComponent namespace, the scene's controllers with
// the layout its scene file holds (start/Scenes, one file a scene), runs frames on the engine stand-in and prints
// what the game logs and each state it enters. Prefabs loaded by path come from start/Resources (.prefab files).
// No art.
using System;
using System.Linq;
using System.Reflection;
using Mana.GameComponent.Common;
using Mana.Scene;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mana.Start
{
    public static class Program
    {
        private static readonly Assembly s_game = typeof(SceneRoot).Assembly;

        public static int Main(string[] args)
        {
            // --debug-menu: the scene's debug menu on its root, as a debug build's scene holds it;
            // --tap "<item>[=<text>]": the player taps that item of the menu (typing the text in its field first).
            var positional = new System.Collections.Generic.List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--debug-menu")
                {
                    s_debugMenu = true;
                }
                else if (args[i] == "--tap" && i + 1 < args.Length)
                {
                    s_taps.Add(args[++i].Replace("\\n", "\n"));
                }
                else
                {
                    positional.Add(args[i]);
                }
            }
            // With no scene named, the game's first scene.
            string sceneName = positional.Count > 0 ? positional[0] : "PreProcess";
            int frames = positional.Count > 1 ? int.Parse(positional[1]) : 600;

            UseResources();
            if (BuildScene(sceneName) == null)
            {
                Console.WriteLine("start: no scene root for '" + sceneName + "'. Known: " + string.Join(", ", SceneRootTypes().Select(SceneNameOf)));
                return 2;
            }
            SceneManager.SceneLoader = name => BuildScene(name);
            SceneManager.SetActiveSceneName(SceneNameOf(FindRootType(sceneName)));

            ManaStateMachine watched = null;
            ManaState lastState = null;
            EngineLoop.EndOfFrame += () =>
            {
                if (watched == null)
                {
                    watched = UnityEngine.Object.FindObjectOfType<ManaStateMachine>();
                    lastState = null;
                }
                if (watched != null && watched.CurrentState != lastState)
                {
                    lastState = watched.CurrentState;
                    Console.WriteLine("[frame " + Time.frameCount + "] state: " + (lastState != null ? lastState.StateName + " (" + lastState.GetType().Name + ")" : "none"));
                }
            };

            EngineLoop.EndOfFrame += TapDebugMenu;

            int run = EngineLoop.RunFrames(frames);
            Console.WriteLine("start: ran " + run + " frame(s)" + (Application.QuitRequested ? "; the game called Application.Quit" : string.Empty) + ".");
            if (TeldaRel.DeAL.AudioControlManager.Played.Count > 0)
            {
                Console.WriteLine("start: audio events played: " + string.Join(", ", TeldaRel.DeAL.AudioControlManager.Played));
            }
            if (EngineLoop.Exceptions.Count > 0)
            {
                Console.WriteLine("start: " + EngineLoop.Exceptions.Count + " exception(s) in scripts.");
            }
            return 0;
        }

        /// <summary>
        /// The start's resources (start/Resources, copied beside the program): the text tables, and the prefabs
        /// the game loads by path, built by SceneWiring from their .prefab files.
        /// </summary>
        public static void UseResources()
        {
            Resources.RootPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
            Resources.PrefabLoader = Prefabs.Load;
        }

        /// <summary>The roots of src/Scene: the SceneRoots, PreProcessManager and the test scenes' roots.</summary>
        private static Type[] SceneRootTypes()
        {
            return s_game.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace == "Mana.Scene"
                && (t.Name.EndsWith("Root", StringComparison.Ordinal) || t == typeof(PreProcessManager))).ToArray();
        }

        /// <summary>"Title" for TitleRoot, "Deck" for DeckSceneRoot, "MainMenu" for MenuRoot (its scene is MainMenuScene), "PreProcess" for PreProcessManager.</summary>
        private static string SceneNameOf(Type rootType)
        {
            string n = rootType.Name;
            if (n == "MenuRoot")
            {
                return "MainMenu";
            }
            if (rootType == typeof(PreProcessManager))
            {
                return "PreProcess";
            }
            return n.EndsWith("SceneRoot") ? n.Substring(0, n.Length - "SceneRoot".Length) : n.Substring(0, n.Length - "Root".Length);
        }

        private static Type FindRootType(string sceneName)
        {
            string name = sceneName.EndsWith("Scene") ? sceneName.Substring(0, sceneName.Length - "Scene".Length) : sceneName;
            return SceneRootTypes().FirstOrDefault(t => string.Equals(SceneNameOf(t), name, StringComparison.OrdinalIgnoreCase));
        }

        private static bool _IsSceneSingleton(Type type)
        {
            if (type.IsAbstract || type.IsGenericTypeDefinition)
            {
                return false;
            }
            for (Type t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(SceneSingleton<>))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The root object with its root class, and under it the state machine with the scene's states
        /// (the ManaState types of Mana.GameComponent.&lt;Scene&gt;) and the scene's controllers laid out as the
        /// scene file holds them (SceneLayouts). All is switched on together at the end, as when a scene loads.
        /// withRoot false leaves the root class out, for a caller that plays the root's part itself (behind the
        /// title's genuine check).
        /// </summary>
        public static GameObject BuildScene(string sceneName, bool withRoot = true)
        {
            Type rootType = FindRootType(sceneName);
            if (rootType == null)
            {
                Console.WriteLine("start: scene '" + sceneName + "' has no root in this build; nothing built.");
                return null;
            }
            string scene = SceneNameOf(rootType);
            Console.WriteLine("start: building scene " + scene + " (" + rootType.FullName + ")");
            GameObject root = new GameObject(rootType.Name);
            root.SetActive(false);
            // A scene whose states read their root from their own object (SceneLayouts.StatesOnRoot) holds them on the root.
            GameObject machineObject = SceneLayouts.StatesOnRoot(scene) ? root : new GameObject("StateMachine");
            if (machineObject != root)
            {
                machineObject.transform.SetParent(root.transform);
            }
            // The battle scene's machine is the battle one (BattleRoot looks it up).
            machineObject.AddComponent(rootType == typeof(BattleRoot) ? typeof(ManaBattleStateMachine) : typeof(ManaStateMachine));
            string statesNamespace = "Mana.GameComponent." + scene;
            foreach (Type stateType in s_game.GetTypes().Where(t => typeof(ManaState).IsAssignableFrom(t) && !t.IsAbstract && _IsStateOf(t, scene)).OrderBy(t => t.Name))
            {
                machineObject.AddComponent(stateType);
                Console.WriteLine("start:   state " + stateType.Name);
            }
            // The scene's controllers (its SceneSingletons), with their references filled as the scene file would.
            SceneWiring wiring = new SceneWiring();
            SceneLayouts.Apply(scene, wiring, root);
            foreach (Type controllerType in s_game.GetTypes().Where(t => _IsSceneSingleton(t) && t.Namespace != null && (t.Namespace == statesNamespace || t.Namespace.StartsWith(statesNamespace + ".", StringComparison.Ordinal))).OrderBy(t => t.Name))
            {
                // One the layout already holds is not built again.
                if (root.GetComponentInChildren(controllerType, true) != null)
                {
                    continue;
                }
                wiring.Build<Component>(controllerType.Name, root.transform, controllerType);
                Console.WriteLine("start:   controller " + controllerType.Name);
            }
            if (withRoot)
            {
                wiring.Wire(root, rootType);
            }
            AddDebugMenu(root, scene);
            root.SetActive(true);
            return root;
        }

        /// <summary>With --debug-menu: the scene's debug menu on its root, with an EventSystem, as a debug build's scene holds them.</summary>
        private static void AddDebugMenu(GameObject root, string scene)
        {
            Type menuType = s_debugMenu ? FindDebugMenuType(scene) : null;
            if (menuType != null)
            {
                // The menu turns the scene's EventSystem off while it is open.
                new GameObject("EventSystem").transform.SetParent(root.transform);
                root.transform.GetChild(root.transform.childCount - 1).gameObject.AddComponent<UnityEngine.EventSystems.EventSystem>();
                root.AddComponent(menuType);
                Console.WriteLine("start:   debug menu " + menuType.Name);
            }
        }

        /// <summary>
        /// A scene's states are named "&lt;Scene&gt;State..." (CasualStateInit stands in the Colosseum folder and
        /// CasualStateMain in the Story folder), or stand in its namespace without another scene's name.
        /// </summary>
        private static bool _IsStateOf(Type stateType, string scene)
        {
            // Debug states are added by the root itself when a debug flag asks for them.
            if (stateType.Namespace != null && stateType.Namespace.EndsWith(".DebugState", StringComparison.Ordinal))
            {
                return false;
            }
            if (stateType.Name.StartsWith(scene + "State", StringComparison.Ordinal))
            {
                return true;
            }
            if (stateType.Namespace != "Mana.GameComponent." + scene)
            {
                return false;
            }
            return !SceneRootTypes().Select(SceneNameOf).Any(other => other != scene && stateType.Name.StartsWith(other + "State", StringComparison.Ordinal));
        }

        private static bool s_debugMenu;

        /// <summary>Whether the scenes built hold their debug menu (--debug-menu), as a debug build's scenes do.</summary>
        public static bool DebugMenu
        {
            get { return s_debugMenu; }
            set { s_debugMenu = value; }
        }
        private static readonly System.Collections.Generic.List<string> s_taps = new System.Collections.Generic.List<string>();

        /// <summary>The scene's debug menu: DeckSceneDebug for Deck, CasualDebug for Casual, MenuSceneDebug for MainMenu (MenuRoot's).</summary>
        private static Type FindDebugMenuType(string scene)
        {
            const string menus = "Mana.GameComponent.ManaDebug.DebugMenu.";
            return s_game.GetType(menus + scene + "SceneDebug") ?? s_game.GetType(menus + scene + "Debug")
                ?? (scene == "MainMenu" ? s_game.GetType(menus + "MenuSceneDebug") : null);
        }

        /// <summary>
        /// One tap a frame, from the second frame on (once the menu has set up its items): the menu draws its
        /// items with IMGUI, which the engine stand-in does not click, so the tap runs the item the menu holds
        /// under that name, as its button would, with the text put where the menu keeps what was typed.
        /// </summary>
        private static void TapDebugMenu()
        {
            if (s_taps.Count == 0 || Time.frameCount < 2)
            {
                return;
            }
            var menu = UnityEngine.Object.FindObjectOfType<Mana.GameComponent.ManaDebug.DebugMenu.SceneDebug>();
            if (menu == null)
            {
                return;
            }
            string tap = s_taps[0];
            s_taps.RemoveAt(0);
            int eq = tap.IndexOf('=');
            string name = eq < 0 ? tap : tap.Substring(0, eq);
            const BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
            var items = (System.Collections.IDictionary)typeof(Mana.GameComponent.ManaDebug.DebugMenu.SceneDebug).GetField("_debugDictionary", own).GetValue(menu);
            if (eq >= 0)
            {
                // An item with two fields ("<name>0", "<name>1") takes "a,b": each field its text.
                var typed = (System.Collections.Hashtable)typeof(Mana.GameComponent.ManaDebug.DebugMenu.SceneDebug).GetField("_textValues", own).GetValue(menu);
                string text = tap.Substring(eq + 1);
                bool twoFields = items.Values.Cast<object>().Any(item => (string)item.GetType().GetProperty("ItemName").GetValue(item) == name + "1");
                string[] texts = twoFields ? text.Split(new[] { ',' }, 2) : new[] { text };
                for (int i = 0; i < texts.Length; i++)
                {
                    typed[twoFields ? name + i : name] = texts[i];
                }
            }
            object button = items.Values.Cast<object>().LastOrDefault(item =>
                item.GetType().GetProperty("Type").GetValue(item).ToString() == "Button" && (string)item.GetType().GetProperty("ItemName").GetValue(item) == name);
            Console.WriteLine("[frame " + Time.frameCount + "] debug menu " + menu.GetType().Name + ": tap '" + tap.Replace("\n", " ") + "'" + (button == null ? " (no such button)" : string.Empty));
            if (button != null)
            {
                button.GetType().GetMethod("Run").Invoke(button, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }
}
