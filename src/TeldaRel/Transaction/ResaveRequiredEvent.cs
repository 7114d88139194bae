using MIDEFEN.DomainEvents;

namespace TeldaRel.Transaction
{
    /// <summary>
    /// The server asks the client to save the player data again (what it holds is out of date).
    /// </summary>
    public class ResaveRequiredEvent : IDomainEvent
    {
    }
}
