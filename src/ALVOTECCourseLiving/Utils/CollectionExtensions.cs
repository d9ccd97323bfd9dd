using System.Collections.Generic;
using System.Linq;
using ALVOTECCourseLiving.Model;

namespace ALVOTECCourseLiving.Utils
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds the value only when the key is absent (net48's Dictionary has no TryAdd).
        /// </summary>
        public static bool TryAdd(this Dictionary<string, object> dict, string key, object value)
        {
            if (dict.ContainsKey(key))
                return false;
            dict.Add(key, value);
            return true;
        }

        public static List<KeyValue> ToKeyValueList(this Dictionary<string, string> dict)
        {
            return dict.Select(pair => new KeyValue { Key = pair.Key, Value = pair.Value }).ToList();
        }

        /// <summary>
        /// The value of the first pair with this key, or null.
        /// </summary>
        public static string FindValue(this List<KeyValue> list, string key)
        {
            return list.FirstOrDefault(pair => pair.Key == key)?.Value;
        }
    }
}
