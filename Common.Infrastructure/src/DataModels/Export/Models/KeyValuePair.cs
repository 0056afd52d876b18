/*
 * Creates generic key-value pairs with the key and value types inferred from the arguments, so no
 * type parameters need spelling out.
 */
using System.Collections.Generic;

namespace Common.Infrastructure.DataModels.Export.Models
{
    public class KeyValuePair
    {
        public static KeyValuePair<K, V> Create<K, V>(K key, V value)
        {
            return new KeyValuePair<K, V>(key, value);
        }
    }
}
