/*
 * Keeps one growing debug string and shows it in a UI Text on a scene singleton whose GameObject
 * can be switched on and off.
 */
using UnityEngine;
using Mana.GameComponent.Common;
using UnityEngine.UI;

namespace Mana
{
    /// <summary>
    /// 画面上にデバック情報を表示するクラス
    /// </summary>
    public class DebugDisplay : SceneSingleton<DebugDisplay>
    {
        public Text textObject;
        public string text;

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public bool IsActive()
        {
            return gameObject.activeSelf;
        }

        public void Log(string key)
        {
            // Text is never cleared, so each call shows every earlier line; Log("a") then Log("b")
            // shows "a\nb\n".
            text += key + "\n";
            textObject.text = text;
        } 
    }
}
