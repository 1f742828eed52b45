/*
 * Keeps one shared instance per store name so that store types can be compared by reference.
 * NameToType either returns the existing entry or makes and registers one, and the four built-in
 * stores are registered the first time the class is used. CurrentStoreType picks the store from
 * the running platform.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TabTale
{
    public sealed class StoreType
    {
	    /// <summary>
	    /// This field must stay above the static readonly fields, since field initializers run in
	    /// textual order and NameToType would otherwise find the dictionary null.
	    /// </summary>
	    private static IDictionary<string, StoreType> s_nameToType = new Dictionary<string, StoreType>();

	    public static readonly StoreType All = NameToType("all");
	    public static readonly StoreType Amazon = NameToType("amazon");
	    public static readonly StoreType Google = NameToType("google");
	    public static readonly StoreType iOS = NameToType("ios");

	    private readonly string _storeName;

	    private StoreType(string name)
        {
            _storeName = name;
        }
        public override string ToString()
        {
            return _storeName;
        }
        public string Name
        {
            get{ return _storeName; }
        }

        /// <summary>
        /// Returns the dictionary's live values, so names added later through NameToType show up
        /// here as well.
        /// </summary>
        public static ICollection<StoreType> Stores
        {
            get{ return s_nameToType.Values; }
        }

        /// <summary>
        /// Example: NameToType("google") called twice returns the same object, and an unknown name
        /// such as "other" creates and registers a new entry.
        /// </summary>
        public static StoreType NameToType(string name)
        {
            StoreType result;
            if (!s_nameToType.TryGetValue(name, out result))
            {
                result = new StoreType(name);
                s_nameToType[name] = result;
            }
            return result;
        }

        #region current store
        public static string CurrentStoreName()
        {
            return CurrentStoreType().Name;
        }

        public static StoreType CurrentStoreType()
        {
            // Android maps to Google and every other platform, the editor included, maps to iOS,
            // so Amazon and All are never returned here.
            return Application.platform == RuntimePlatform.Android ? Google : iOS;
        }
        #endregion
    }
}
