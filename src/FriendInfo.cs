/// <summary>
/// Holds one friend's name, online state and room. A friend counts as in a room only when online
/// with a non-empty room name, which ToString reports as playing.
/// </summary>
public class FriendInfo
{
    public FriendInfo() { }

    public string Name { get; protected internal set; }

    public bool IsOnline { get; protected internal set; }

    public string Room { get; protected internal set; }

    public bool IsInRoom { get { return this.IsOnline && !string.IsNullOrEmpty(this.Room); } }


    public override string ToString()
    {
        return string.Format("{0}\t is: {1}", Name, !IsOnline ? "offline" : IsInRoom ? "playing" : "on master");
    }
}
