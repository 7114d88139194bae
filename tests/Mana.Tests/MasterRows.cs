using System.Collections.Generic;

namespace Mana.Tests
{
    /// <summary>
    /// A master table's row as the tests put it on the heap: each field's name with its value.
    /// </summary>
    public static class MasterRows
    {
        public static Dictionary<string, object> Row(params (string Key, object Value)[] fields)
        {
            var row = new Dictionary<string, object>();
            foreach (var field in fields)
            {
                row[field.Key] = field.Value;
            }
            return row;
        }
    }
}
