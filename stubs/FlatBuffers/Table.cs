// Stands in for FlatBuffers.Table of the old FlatBuffers C# runtime (a base class the generated tables derive from); Google.FlatBuffers.Table does the reads.
namespace FlatBuffers
{
    /// <summary>
    /// Base of the generated table classes: they set bb_pos and bb in __init and read fields through
    /// these helpers, which hand on to Google's Table over the same buffer and position.
    /// </summary>
    public abstract class Table
    {
        protected int bb_pos;
        protected ByteBuffer bb;

        private Google.FlatBuffers.Table View
        {
            get { return new Google.FlatBuffers.Table(bb_pos, bb); }
        }

        /// <summary>Offset of a field within the table (vtable slot), or 0 when the field is absent.</summary>
        protected int __offset(int vtableOffset)
        {
            return View.__offset(vtableOffset);
        }

        protected int __indirect(int offset)
        {
            return View.__indirect(offset);
        }

        protected string __string(int offset)
        {
            return View.__string(offset);
        }

        protected int __vector_len(int offset)
        {
            return View.__vector_len(offset);
        }

        protected int __vector(int offset)
        {
            return View.__vector(offset);
        }

        /// <summary>Reads every field once so a damaged buffer fails here; each generated table says what it reads.</summary>
        public virtual void Verify()
        {
        }
    }
}
