namespace TeldaRel.RawAsset
{
	/// <summary>
	/// Where downloaded raw assets are kept, by file name.
	/// </summary>
	public interface IRawAssetStorage
	{
		byte[] Read(string fileName);
	}
}
