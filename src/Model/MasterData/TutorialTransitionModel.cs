using Mana.Model.Tutorial;

namespace Mana.Model.MasterData
{
    /// <summary>
    /// Tutorial transition row: its place in the order, the scene to go to and that scene's parameters.
    /// </summary>
    public class TutorialTransitionModel
    {
        public TutorialTransitionModel()
        {
        }

        public TutorialTransitionModel(uint id, int order, TutorialSceneType sceneType, uint paramId1, string paramText1, string paramText2)
        {
            ID = id;
            Order = order;
            SceneType = sceneType;
            ParamId1 = paramId1;
            ParamText1 = paramText1;
            ParamText2 = paramText2;
        }

        public uint ID { get; private set; }

        public int Order { get; private set; }

        public TutorialSceneType SceneType { get; private set; }

        public uint ParamId1 { get; private set; }

        public string ParamText1 { get; private set; }

        public string ParamText2 { get; private set; }
    }
}
