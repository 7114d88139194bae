// The scene files' part: what each scene's file holds beyond what SceneWiring makes of the code's fields (prefab
// fields and their components, siblings, modal window lists, asset lists). One file a scene in this folder, each a
// part of this class with a method named like the scene: static void Title(SceneWiring wiring, GameObject root).
using System.Reflection;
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
