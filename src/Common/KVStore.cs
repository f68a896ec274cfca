using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

namespace Dispatch.Common
{
    /*************************************************************************/

    /// <summary>
    /// Hacky thing - basically a dictionary that serializes to a config file
    /// </summary>
    [Serializable]
    internal class KVStore : Dictionary<string, string>
    {
        /// <summary>
        /// TransInstance lives only in memory. PermInstance is written to Dispatch.bin, and each
        /// AddOrUpdate on it rewrites the whole file.
        /// </summary>
        private static KVStore _transInstance;
        private static KVStore _permInstance;
        private static readonly object _instanceLock = new Object();
        private static readonly string ConfigPath = Path.Combine(Directory.GetParent(Assembly.GetCallingAssembly().Location).FullName, "Dispatch.bin");

        /************************************************************************/

        public static KVStore TransInstance
        {
            get
            {
                // The lock covers only creating or replacing an instance, not reads or writes of
                // its entries.
                lock (_instanceLock)
                {
                    if (_transInstance == null)
                    {
                        _transInstance = new KVStore();
                    }
                    return _transInstance;
                }
            }
        }

        public static KVStore PermInstance
        {
            get
            {
                lock (_instanceLock)
                {
                    if (_permInstance == null)
                    {
                        _permInstance = new KVStore();
                    }
                    return _permInstance;
                }
            }
            // Null is accepted. The getter then creates a fresh empty store, so a failed load
            // leaves PermInstance empty rather than null.
            set
            {
                lock (_instanceLock)
                {
                    _permInstance = value;
                }
            }
        }

        /************************************************************************/

        /// <summary>
        /// Force save
        /// </summary>
        public static void Save()
        {
            string serializedContent = Utils.Serialize(PermInstance);
            if (serializedContent != null)
            {
                File.WriteAllText(ConfigPath, serializedContent);
            }
        }

        /// <summary>
        /// Force Load
        /// </summary>
        public static void Load()
        {
            // Cleared first so that, with no file, no entries from an earlier load remain.
            PermInstance.Clear();

            if (File.Exists(ConfigPath))
            {
                PermInstance = Utils.Deserialize<KVStore>(File.ReadAllText(ConfigPath));
            }
        }

        /// <summary>
        /// Add or replace a key if it exists, otherwise adds
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public void AddOrUpdate(string key, string value)
        {
            if (ContainsKey(key))
            {
                this[key] = value;
            }
            else
            {
                this.Add(key, value);
            }

            SaveIfPerm();
        }

        /// <summary>
        /// Sets the value if the key is missing or its value is empty
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public void AddIfKeyEmpty(string key, string value)
        {
            // A whitespace-only value counts as empty. A non-blank value is never overwritten.
            if ((ContainsKey(key) && string.IsNullOrWhiteSpace(this[key])) || !ContainsKey(key))
            {
                AddOrUpdate(key, value);
            }
        }

        /// <summary>
        /// Gets a keys value. Null if no value exists
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string Get(string key)
        {
            string retVal = null;
            if (ContainsKey(key))
            {
                retVal = this[key];
            }

            return retVal;
        }

        /// <summary>
        /// Save if this is the permanent store
        /// </summary>
        private void SaveIfPerm()
        {
            // Dictionary does not override Equals, so this is reference equality. Only the object
            // currently held in PermInstance saves, not one that Load has replaced.
            if (this.Equals(PermInstance))
            {
                Save();
            }
        }

        /// <summary>
        /// Instances come only from the static accessors and from deserialization.
        /// </summary>
        private KVStore() { }

        /// <summary>
        /// The deserialization constructor is required for a Dictionary-derived type; without it
        /// BinaryFormatter cannot rebuild the store.
        /// </summary>
        protected KVStore(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
