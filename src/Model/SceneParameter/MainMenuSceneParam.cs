/*
 * Tells the main menu where to send the player back to and with which parameters; by default that
 * is the main menu itself, with null parameters.
 */
using Mana.GameComponent;
using Mana.GameComponent.Common;

namespace Mana.Model.SceneParameter
{
    public class MainMenuSceneParam : SceneParam
	{
        public MainMenuSceneParam()
        {
            // The default return target is MainMenu, with no parameters.
            this.ReturnSceneType = Scenes.MainMenu;
            this.ReturnSceneParam = null;
        }
        
        public MainMenuSceneParam(Scenes returnSceneType, SceneParam returnSceneParam)
        {
            this.ReturnSceneType = returnSceneType;
            this.ReturnSceneParam = returnSceneParam;
        }

        public Scenes ReturnSceneType { get; private set; }
        public SceneParam ReturnSceneParam { get; private set; }
    }
}
