using System.Text;

namespace TeldaRel.RawAsset
{
    /// <summary>
    /// Scrambles raw asset bytes with the key (each byte XOR the key's byte at that position, the key
    /// repeating); the same call undoes it.
    /// </summary>
    public class Crypter : ICrypter
    {
        private readonly byte[] _key;

        public Crypter(string key)
        {
            _key = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(key) ? "\0" : key);
        }

        public byte[] Encrypt(byte[] data)
        {
            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = (byte)(data[i] ^ _key[i % _key.Length]);
            }
            return result;
        }

        public byte[] Decrypt(byte[] data)
        {
            return Encrypt(data);
        }
    }
}
