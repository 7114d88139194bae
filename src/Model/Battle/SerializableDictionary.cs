using System.Collections.Generic;

namespace Mana.Model.Battle
{
    /// <summary>
    /// A dictionary that can be sent between the devices of a battle (JoinedUserCollection).
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
