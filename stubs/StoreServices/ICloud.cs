// Stand-in for iOS Native's iCloud key-value store: values kept in this process by key.
using System;
using System.Collections.Generic;

namespace SA.iOS.Foundation
{
    public class ISN_NSKeyValueObject
    {
        public ISN_NSKeyValueObject(string value)
        {
            StringValue = value;
        }

        public string StringValue { get; private set; }
    }

    public static class ISN_NSUbiquitousKeyValueStore
    {
        private static Dictionary<string, string> store = new Dictionary<string, string>();

        /// <summary>
        /// Bytes are kept as Base64 text.
        /// </summary>
        public static void SetBytes(string key, byte[] value)
        {
            store[key] = Convert.ToBase64String(value);
        }

        public static ISN_NSKeyValueObject KeyValueStoreObjectForKey(string key)
        {
            string value;
            return store.TryGetValue(key, out value) ? new ISN_NSKeyValueObject(value) : null;
        }

        /// <summary>
        /// The store is already in step: there is no other device.
        /// </summary>
        public static void Synchronize()
        {
        }
    }
}
