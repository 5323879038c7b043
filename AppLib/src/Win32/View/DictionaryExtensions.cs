using System.Collections.Generic;

namespace AppLib.Win32.View
{
    public static class DictionaryExtensions
    {
        /// <summary>Sets the value of key, adding the key when it is missing.</summary>
        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }
    }
}
