// The scene files' part: what each scene's file holds beyond what SceneWiring makes of the code's fields (prefab
// fields and their components, siblings, modal window lists, asset lists). One file a scene in this folder, each a
// part of this class with a method named like the scene: static void Title(SceneWiring wiring, GameObject root).
using System.Reflection;
using Mana.GameComponent.Common.UI.Tutorial;
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        /// <summary>Lays the scene out on the wiring before its controllers are built; a scene with no file has none.</summary>
        public static void Apply(string scene, SceneWiring wiring, GameObject root)
        {
            MethodInfo layout = typeof(SceneLayouts).GetMethod(scene, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (layout != null)
            {
                layout.Invoke(null, new object[] { wiring, root });
            }
        }

        /// <summary>
        /// The scene's tutorial controller (CommonTutorialController, in every scene that shows screen tutorials) gets
        /// the tutorial container its scene file names.
        /// </summary>
        private static void _ScreenTutorial(SceneWiring wiring)
        {
            wiring.Override("CommonTutorialController._tutorialContainerPrefab", _ => _TutorialContainerPrefab(wiring));
        }

        /// <summary>
        /// The tutorial container a tutorial controller spawns (TutorialBase): the background a tap on it goes on from,
        /// the base its parts go under (prefabs loaded by name, start/Resources/Prefabs/TutorialParts), the navigator's
        /// picture, the alert with its text (laid out by its Hyphenation), and its own canvas group that shows or hides it.
        /// </summary>
        private static GameObject _TutorialContainerPrefab(SceneWiring wiring)
        {
            wiring.Override("TutorialBase._tutorialBaseCanvasGroup", owner => owner.GetComponent<CanvasGroup>())
                .Override("TutorialAlertContainer._alertText", owner =>
                {
                    var text = SceneWiring.NewObject("AlertText");
                    text.transform.SetParent(owner.transform, false);
                    text.AddComponent<Mana.GameComponent.Common.UI.UGUICustom.Hyphenation.Hyphenation>();
                    return wiring.Wire(text, typeof(UnityEngine.UI.Text));
                });
            return wiring.BuildPrefab(typeof(TutorialBase));
        }

        /// <summary>
        /// True where the scene's file holds its state machine and states on the root object itself (a part of this
        /// class names it with a field "&lt;Scene&gt;StatesOnRoot = true"); else they sit on a child "StateMachine".
        /// </summary>
        public static bool StatesOnRoot(string scene)
        {
            FieldInfo flag = typeof(SceneLayouts).GetField(scene + "StatesOnRoot", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            return flag != null && (bool)flag.GetValue(null);
        }
    }
}
