using Mana.Framework.GameComponent;
using UnityEngine;

namespace Mana.Framework.GameApplication
{
    /// <summary>
    /// The application itself: ends it after saving what the player set.
    /// </summary>
    public class GameApplication : GameSingleton<GameApplication>
    {
        public void GracefulApplicationQuit()
        {
            PlayerPrefs.Save();
            Application.Quit();
        }
    }
}
