using MIDEFEN.DomainEvents;

namespace TeldaRel.Transaction
{
    /// <summary>
    /// The server has newer master data than the client loaded.
    /// </summary>
    public class MasterVersionChangedEvent : IDomainEvent
    {
    }
}
