// Stands in for FlatBuffers.FlatBufferBuilder of the old FlatBuffers C# runtime (int offsets, StartObject/EndObject); Google.FlatBuffers builds the buffer.
namespace FlatBuffers
{
    /// <summary>
    /// Builder with the old call shapes the generated Create*/Start*/End* methods use. Everything else
    /// (AddOffset, AddUint, StartVector, CreateString, Finish, SizedByteArray...) is Google's builder.
    /// </summary>
    public class FlatBufferBuilder : Google.FlatBuffers.FlatBufferBuilder
    {
        public FlatBufferBuilder(int initialSize) : base(initialSize)
        {
        }

        public void StartObject(int numFields)
        {
            StartTable(numFields);
        }

        public int EndObject()
        {
            return EndTable();
        }

        /// <summary>Ends the vector begun by StartVector and returns its offset as a plain int.</summary>
        public new int EndVector()
        {
            return base.EndVector().Value;
        }
    }
}
