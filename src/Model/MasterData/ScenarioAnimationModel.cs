/*
 * Describes one event in a scenario animation: its animation and group IDs, the frame where it
 * starts, the event and command types, the prefab and animation names, voice and sound files, and
 * three generic string values. Every value is set once through the constructor and exposed
 * read-only.
 */
using Mana.Model.Scenario;

namespace Mana.Model.MasterData
{
    public class ScenarioAnimationModel
    {
        public ScenarioAnimationModel() { }

        /// <summary>
        /// Copies each argument unchanged, with no check that StartFrameNum is non-negative or that
        /// the file and prefab names are present.
        /// </summary>
        public ScenarioAnimationModel(uint id, uint animationId, uint groupId, int startFrameNum, ScenarioEventType eventType, string prefabName, string animationName, ScenarioCommandType commandType, string voiceFile, string soundFile, string eventValue1, string eventValue2, string eventValue3)
        {
            this.ID = id;
            this.AnimationId = animationId;
            this.GroupId = groupId;
            this.StartFrameNum = startFrameNum;
            this.EventType = eventType;
            this.PrefabName = prefabName;
            this.AnimationName = animationName;
            this.CommandType = commandType;
            this.VoiceFile = voiceFile;
            this.SoundFile = soundFile;
            this.EventValue1 = eventValue1;
            this.EventValue2 = eventValue2;
            this.EventValue3 = eventValue3;
        }

        public uint ID { get; private set; }
        public uint AnimationId { get; private set; }
        public uint GroupId { get; private set; }
        public int StartFrameNum { get; private set; }
        public ScenarioEventType EventType { get; private set; }
        public string PrefabName { get; private set; }
        public string AnimationName { get; private set; }
        public ScenarioCommandType CommandType { get; private set; }
        public string VoiceFile { get; private set; }
        public string SoundFile { get; private set; }
        /// <summary>
        /// The three event values are untyped strings; how they are read is left to code that
        /// handles each event type.
        /// </summary>
        public string EventValue1 { get; private set; }
        public string EventValue2 { get; private set; }
        public string EventValue3 { get; private set; }

    }
}
