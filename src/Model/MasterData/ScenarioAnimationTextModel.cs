/*
 * Read-only holder for a scenario animation ID and its three event value strings, set by the
 * four-argument constructor; the empty constructor leaves the ID at 0 and all three strings null.
 */
namespace Mana.Model.MasterData
{
    public class ScenarioAnimationTextModel
    {
        public ScenarioAnimationTextModel() { }
        public ScenarioAnimationTextModel(uint id, string eventValue1, string eventValue2, string eventValue3)
        {
            this.ID = id;
            this.EventValue1 = eventValue1;
            this.EventValue2 = eventValue2;
            this.EventValue3 = eventValue3;
        }

        public uint ID { get; private set; }
        public string EventValue1 { get; private set; }
        public string EventValue2 { get; private set; }
        public string EventValue3 { get; private set; }
    }
}
