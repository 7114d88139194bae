/*
 * Offers shallow and deep copies; the deep copy takes a CloneCache from the caller.
 */
namespace Mana.Library
{
    public interface IDeepCloneable<T>
    {
        T ShallowClone();

        T DeepClone(CloneCache cloneCache);
    }
}
