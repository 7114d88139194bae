namespace Mana.Model.MasterData
{
    /// <summary>
    /// Status animation row: the effect names played when a status starts, while it lasts and when it ends.
    /// </summary>
    public class StatusAnimationModel
    {
        public StatusAnimationModel()
        {
        }

        public StatusAnimationModel(uint id, string start, string loop, string end)
        {
            ID = id;
            Start = start;
            Loop = loop;
            End = end;
        }

        public uint ID { get; private set; }

        public string Start { get; private set; }

        public string Loop { get; private set; }

        public string End { get; private set; }
    }
}
