using System.Collections.Generic;

namespace Mana.Library
{
    /// <summary>
    /// Keeps the clone made for each object during one DeepClone pass, so that an object reached
    /// from several places is cloned once and every reference points at the same clone.
    /// </summary>
    public class CloneCache
    {
        private readonly Dictionary<object, object> _cloneMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        /// <summary>
        /// The clone already made for source, or a new shallow clone of it kept for later calls.
        /// </summary>
        public T GetCloneOrCache<T>(T source) where T : class, IDeepCloneable<T>
        {
            if (source == null)
            {
                return null;
            }
            object clone;
            if (_cloneMap.TryGetValue(source, out clone))
            {
                return (T)clone;
            }
            T newClone = source.ShallowClone();
            _cloneMap[source] = newClone;
            return newClone;
        }
    }
}
