namespace MIDEFEN.Repository
{
	/// <summary>
	/// A row copied out of a FlatBuffers table, keyed by TKey.
	/// </summary>
	public interface IFlatbuffersDaoEntry<TKey>
	{
	}
}
