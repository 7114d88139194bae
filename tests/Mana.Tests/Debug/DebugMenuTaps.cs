using System.Collections;
using System.Linq;
using System.Reflection;
using Mana.GameComponent.ManaDebug.DebugMenu;

namespace Mana.Tests.Debug
{
    /// <summary>
    /// The player's taps on a debug menu: the menu draws its items with IMGUI, which the engine stand-in does
    /// not click, so a tap runs the item the menu holds under that name, as its button would; an input field's
    /// text is put where the menu keeps what was typed.
    /// </summary>
    internal static class DebugMenuTaps
    {
        private static readonly FieldInfo s_items = typeof(SceneDebug).GetField("_debugDictionary", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly FieldInfo s_typed = typeof(SceneDebug).GetField("_textValues", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>The names of the menu's buttons, in the order the menu shows them.</summary>
        public static string[] Buttons(SceneDebug menu)
        {
            return Items(menu).Where(item => ItemType(item) == "Button").Select(Name).ToArray();
        }

        /// <summary>
        /// Taps the button with this name; with text, types it in the field of that name first (an item with two
        /// fields, "&lt;name&gt;0" and "&lt;name&gt;1", takes "a,b": each field its text).
        /// </summary>
        public static void Tap(SceneDebug menu, string name, string text = null)
        {
            if (text != null)
            {
                var typed = (Hashtable)s_typed.GetValue(menu);
                bool twoFields = Items(menu).Any(item => Name(item) == name + "1");
                string[] texts = twoFields ? text.Split(new[] { ',' }, 2) : new[] { text };
                for (int i = 0; i < texts.Length; i++)
                {
                    typed[twoFields ? name + i : name] = texts[i];
                }
            }
            object button = Items(menu).Last(item => ItemType(item) == "Button" && Name(item) == name);
            button.GetType().GetMethod("Run").Invoke(button, null);
        }

        private static object[] Items(SceneDebug menu)
        {
            return ((IDictionary)s_items.GetValue(menu)).Values.Cast<object>().ToArray();
        }

        private static string Name(object item)
        {
            return (string)item.GetType().GetProperty("ItemName").GetValue(item);
        }

        private static string ItemType(object item)
        {
            return item.GetType().GetProperty("Type").GetValue(item).ToString();
        }
    }
}
