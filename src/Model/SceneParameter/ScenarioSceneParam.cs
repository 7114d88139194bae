/*
 * Carries the scenario animation id to play and the story stage it belongs to; the default
 * constructor leaves both at 0 and null.
 */
using Mana.Model.Story;
namespace Mana.Model.SceneParameter
{
    public class ScenarioSceneParam : SceneParam
    {
        public ScenarioSceneParam()
        {

        }
        
        public ScenarioSceneParam(uint scenarioAnimationId,StoryStage storyStage)
        {
            this.ScenarioAnimationId = scenarioAnimationId;
            this.StoryStage = storyStage;
        }
        
        public uint ScenarioAnimationId { get; private set;}

        public StoryStage StoryStage { get; private set; }
    }
}
