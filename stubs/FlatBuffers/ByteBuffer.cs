// Stands in for FlatBuffers.ByteBuffer of the old FlatBuffers C# runtime the generated master-data code names; Google.FlatBuffers does the reads.
namespace FlatBuffers
{
    /// <summary>
    /// The byte buffer the generated tables read from (GetInt, GetUint, Position and the rest come from Google.FlatBuffers).
    /// </summary>
    public class ByteBuffer : Google.FlatBuffers.ByteBuffer
    {
        public ByteBuffer(byte[] buffer) : base(buffer)
        {
        }
    }
}
