/*
 * Shows short on-screen messages drawn with Unity's immediate-mode GUI. Toast.Show creates a
 * GameObject carrying a ToastObj, sets its text, style and position, marks it displayed and
 * schedules its destruction after the duration. In overlap mode, a new toast is stacked 3 pixels
 * below the previous one. ToastObj recomputes its rectangle on every OnGUI pass, and Toast reads
 * that rectangle from the last toast to place the next one. The static displayingCount is shared
 * by both classes; it is raised in ShowToast and set back to zero in Clear.
 */
namespace Mana.Framework.UI
{
    using System;
    using UnityEngine;

    public class Toast
    {
        /// <summary>
        /// The most recent toast, used as the anchor for stacking and as the target of Clear.
        /// </summary>
        private static ToastObj lastToastObj = null;

        static Vector2 defaultPosition = new Vector2(0, 10);
        public static void Show(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
            //データが存在しなかったらトーストは表示しない
                return;
            }
            Toast.Show(text, defaultPosition, null, 5.0f, true);
        }

        /// <summary>
        /// The empty-text check happens at call time. The captured text is then shown with the same
        /// defaults as Show after waitForSeconds.
        /// </summary>
        public static void ShowLater(string text, float waitForSeconds = 1)
        {
            if (string.IsNullOrEmpty(text))
            {
                //データが存在しなかったらトーストは表示しない
                return;
            }
            RuntimeUtil.RunLater(() =>
            {
                Toast.Show(text, defaultPosition, null, 5.0f, true);
            }, waitForSeconds);
        }

        public static void Show(string text, Vector2 position, GUIStyle style, float duration = 5.0f
            ,bool overlapMode = true)
        {
            if (overlapMode)
            {
                // Unity's overloaded != makes a destroyed last toast count as null. Example:
                // previous rect y 10 and height 45 give a new y of 58. The new x of 0 makes
                // GetTextRect centre it horizontally. If the previous toast has not had an OnGUI
                // pass yet, its rect is still all zero and the new y is 3.
                if (lastToastObj != null && ToastObj.displayingCount >= 1)
                {
                    position = new Vector2(0, lastToastObj.toastRect.y + lastToastObj.toastRect.height + 3);
                }
            }
            var obj = new GameObject().AddComponent<ToastObj>();
            obj.name = "Toast" + obj.GetHashCode();
            obj.Text = text;
            obj.TextGUIStyle = style;
            obj.TextPosition = position;
            obj.ShowToast();
            lastToastObj = obj;
            // Delayed destruction removes the toast duration seconds after it is shown.
            UnityEngine.Object.DestroyObject(obj.gameObject, duration);
        }

        public static void Clear()
        {
            // Only the most recent toast's ToastObj component is destroyed here. Earlier toasts
            // expire on their own timers.
            if (lastToastObj)
            {
                UnityEngine.Object.Destroy(lastToastObj);
                lastToastObj = null;
                ToastObj.displayingCount = 0;
            }
        }
    }

    internal class ToastObj : MonoBehaviour
    {
        /// <summary>
        /// Shared across all toasts and read by Toast.Show to decide whether to stack.
        /// </summary>
        public static int displayingCount = 0;

        GUIStyle defaultStyle;

        public Rect toastRect { get; private set; }

        private bool displayed;

        public string Text { get; set; }


        public GUIStyle TextGUIStyle { get; set; }

        public Vector2 TextPosition { get; set; }


        /// <summary>
        /// The default style is built here because GUI.skin can only be used inside OnGUI.
        /// </summary>
        void OnGUI()
        {
            if (defaultStyle == null)
            {
                defaultStyle = new GUIStyle(GUI.skin.box);
                defaultStyle.normal.textColor = Color.white;
                defaultStyle.alignment = TextAnchor.MiddleCenter;
            }

            if (TextGUIStyle == null)
            {
                TextGUIStyle = defaultStyle;
            }

            // The size is written onto the style object itself, so a GUIStyle passed in by a
            // caller is changed as well. Text over 100 characters drops to size 15.
            TextGUIStyle.fontSize = 20;
            if (Text.Length > 100)
            {
                TextGUIStyle.fontSize = 15;
            }
            
            // Recomputed every pass before drawing, so Toast.Show reads the current size when it
            // stacks the next toast.
            toastRect = GetTextRect();
            if (displayed)
            {
                GUI.Label(toastRect, new GUIContent(Text), TextGUIStyle);
            }
        }

        public void ShowToast()
        {
            displayed = true;
            displayingCount++;
        }

        /// <summary>
        /// Example: a measured text size of 200x30 gives a 260x45 box, and text over 60 characters
        /// raises the height to 60. Width is capped at the screen width and height at 80% of the
        /// screen height. An x of 0 centres the box, so on a 1080-wide screen x becomes 410. A y of
        /// 0 becomes 5.
        /// </summary>
        protected Rect GetTextRect()
        {
            Rect rect = new Rect();
            Vector2 textSize = TextGUIStyle.CalcSize(new GUIContent(Text));
            rect.width = textSize.x * 1.3f;
            rect.height = textSize.y * 1.5f;

            if (Text.Length > 60)
            {
                rect.height = textSize.y * 2.0f;
            }

            if (rect.width > Screen.width)
                rect.width = Screen.width;

            if (rect.height > Screen.height * 0.8f)
                rect.height = Screen.height * 0.8f;

            float x = TextPosition.x;
            if (x == 0)
            {
                x = (Screen.width - rect.width) / 2;
            }
            rect.x = x;

            float y = TextPosition.y;
            if (y == 0)
            {
                y = 5;
            }
            rect.y = y;

            return rect;
        }

        // アプリを最小化した場合はすぐに削除する
        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                DestroyObject(this.gameObject);
            }
        }
    }
}
