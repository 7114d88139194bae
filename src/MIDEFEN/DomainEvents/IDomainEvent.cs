namespace MIDEFEN.DomainEvents
{
	/// <summary>
	/// Something that happened in the game's domain, raised through DomainEvents.
	/// </summary>
	public interface IDomainEvent
	{
	}
}
