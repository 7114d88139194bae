namespace MIDEFEN.Domain
{
	/// <summary>
	/// An entity told apart by its Id: two entities of the same type with equal Ids are equal.
	/// </summary>
	public abstract class EntityBase<TEntity, TId> where TEntity : EntityBase<TEntity, TId>
	{
		public TId Id { get; protected set; }

		public override bool Equals(object obj)
		{
			var other = obj as TEntity;
			return other != null && Equals(Id, other.Id);
		}

		public override int GetHashCode()
		{
			return Id == null ? 0 : Id.GetHashCode();
		}
	}
}
