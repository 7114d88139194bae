using MIDEFEN.DomainEvents;

namespace TeldaRel.Transaction
{
    /// <summary>
    /// The server has newer assets than the client downloaded.
    /// </summary>
    public class AssetVersionChangedEvent : IDomainEvent
    {
    }
}
