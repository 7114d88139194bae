namespace TeldaRel.RawAsset
{
	/// <summary>
	/// Turns a stored raw asset back into the bytes the game reads.
	/// </summary>
	public interface ICrypter
	{
		byte[] Decrypt(byte[] data);
	}
}
