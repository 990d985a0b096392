/*
 * Wraps a dictionary without copying it and exposes it to DotLiquid through IIndexable, so
 * templates read values by key or loop over Items.
 */
using System;
using System.Collections.Generic;
using DotLiquid;

namespace Net2WebServer
{
    /// <summary>
    /// A dictionary for the templates: its items as key/value hashes to loop over, and its values
    /// by key (dictionary[id]).
    /// </summary>
    public class DictionaryDrop<TKey, TValue> : Drop, IIndexable
    {
        private readonly Dictionary<TKey, TValue> dictionary;

        public DictionaryDrop(Dictionary<TKey, TValue> dictionary)
        {
            this.dictionary = dictionary;
        }

        public List<Hash> Items
        {
            get
            {
                // Built anew on each read from the live dictionary, in its enumeration order.
                List<Hash> items = new List<Hash>();
                foreach (KeyValuePair<TKey, TValue> pair in dictionary)
                {
                    Hash item = new Hash();
                    item["key"] = pair.Key;
                    item["value"] = pair.Value;
                    items.Add(item);
                }
                return items;
            }
        }

        object IIndexable.this[object key]
        {
            get
            {
                // The name "items" is checked first, so it always returns Items and never looks up
                // a dictionary entry of that name.
                if ("items".Equals(key))
                {
                    return Items;
                }
                TValue value;
                try
                {
                    // Convert.ChangeType turns the template's key into TKey, so "5" finds the
                    // entry 5 in an int-keyed dictionary; text that fails to convert gives null.
                    return dictionary.TryGetValue((TKey)Convert.ChangeType(key, typeof(TKey)), out value) ? (object)value : null;
                }
                catch (FormatException)
                {
                    return null;
                }
            }
        }

        bool IIndexable.ContainsKey(object key)
        {
            // Reporting every key as present sends all lookups to the indexer, which answers null
            // when the entry is missing.
            return true;
        }
    }
}
