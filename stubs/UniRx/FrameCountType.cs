// Stand-in for UniRx.FrameCountType (UniRx library): which loop counts the frames of the frame-based operators.
namespace UniRx
{
    public enum FrameCountType
    {
        Update
    }
}
