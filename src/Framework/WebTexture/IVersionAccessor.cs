/*
 * Reads and stores a version per path; the nullable result allows reporting no version.
 */
namespace Mana.Framework.WebTexture
{
    public interface IVersionAccessor
    {
        uint? GetVersion(string path);

        void UpdateVersion(string path, uint version);
    }
}
