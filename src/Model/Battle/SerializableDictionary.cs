using System.Collections.Generic;

namespace Mana.Model.Battle
{
    /// <summary>
    /// A dictionary that can be sent between the devices of a battle: its entries are also given
    /// as two parallel lists (keys and values) that rebuild it.
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public List<TKey> Keys_ { get { return new List<TKey>(Keys); } }

        public List<TValue> Values_ { get { return new List<TValue>(Values); } }

        public void SetEntries(List<TKey> keys, List<TValue> values)
        {
            Clear();
            for (int i = 0; i < keys.Count; i++)
            {
                this[keys[i]] = values[i];
            }
        }
    }
}
