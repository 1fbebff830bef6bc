using System.Collections.Generic;

namespace SymeBex.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Sets the value of key, adding the key when it is not there yet.
        /// </summary>
        public static void Update<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }
    }
}
