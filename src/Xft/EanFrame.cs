/*
 * Rectangle of four ushort fields, each ranging 0 to 65535 and zero by default.
 */
namespace Xft
{
    public struct EanFrame
    {
        public ushort X;

        public ushort Y;

        public ushort Width;

        public ushort Height;
    }
}
