// The start: does the host's part of a Unity player for one scene. It creates the scene's root
// GameObject with its SceneRoot, a child holding the scene's state machine and the states found in
// the scene's GameComponent namespace, runs frames on the engine stand-in and prints what the game
// logs and each state it enters. No scene files, prefabs or art.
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
            string sceneName = args.Length > 0 ? args[0] : "Title";
            int frames = args.Length > 1 ? int.Parse(args[1]) : 600;

            Resources.RootPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
            SceneManager.SceneLoader = name => BuildScene(name);
            if (BuildScene(sceneName) == null)
            {
                Console.WriteLine("start: no scene root for '" + sceneName + "'. Known: " + string.Join(", ", SceneRootTypes().Select(SceneNameOf)));
                return 2;
            }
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

        private static Type[] SceneRootTypes()
        {
            return s_game.GetTypes().Where(t => typeof(SceneRoot).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace == "Mana.Scene").ToArray();
        }

        /// <summary>"Title" for TitleRoot, "Deck" for DeckSceneRoot, "MainMenu" for MenuRoot (its scene is MainMenuScene).</summary>
        private static string SceneNameOf(Type rootType)
        {
            string n = rootType.Name;
            if (n == "MenuRoot")
            {
                return "MainMenu";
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
        /// The root object with its SceneRoot, and under it the state machine with the scene's states
        /// (the ManaState types of Mana.GameComponent.&lt;Scene&gt;), as the scene file would hold them.
        /// </summary>
        private static GameObject BuildScene(string sceneName)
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
            GameObject machineObject = new GameObject("StateMachine");
            machineObject.transform.SetParent(root.transform);
            machineObject.AddComponent<ManaStateMachine>();
            string statesNamespace = "Mana.GameComponent." + scene;
            foreach (Type stateType in s_game.GetTypes().Where(t => typeof(ManaState).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace == statesNamespace).OrderBy(t => t.Name))
            {
                machineObject.AddComponent(stateType);
                Console.WriteLine("start:   state " + stateType.Name);
            }
            // The scene's controllers (its SceneSingletons), with their references filled as the scene file would.
            SceneWiring wiring = new SceneWiring();
            foreach (Type controllerType in s_game.GetTypes().Where(t => _IsSceneSingleton(t) && t.Namespace != null && (t.Namespace == statesNamespace || t.Namespace.StartsWith(statesNamespace + ".", StringComparison.Ordinal))).OrderBy(t => t.Name))
            {
                wiring.Build<Component>(controllerType.Name, root.transform, controllerType);
                Console.WriteLine("start:   controller " + controllerType.Name);
            }
            root.AddComponent(rootType);
            return root;
        }
    }
}
