using System;
using System.Collections;
using Game.Extension.Utils;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Hash parameters.
/// </summary>
public class HashParameters : Hashtable
{
    public HashParameters() : base() {}
    public HashParameters(int capacity) : base(capacity) {}
    
    /// <summary>
    /// Convenience for clearing referring object.
    /// </summary>
    /// <param name="parameters">Parameters.</param>
    public static void Recycle(HashParameters parameters)
    {
        parameters = null;
    }
    
    /// <summary>
    /// Get the specified table, key and defaultValue.
    /// </summary>
    /// <param name="table">Table.</param>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T Get<T> (Hashtable table, String key, T defaultValue = default(T)) {
        if (table == null || !table.ContainsKey(key)) {
			return defaultValue;
		}
		// Convert.ChangeType lets a stored int be read back as float and so on; it throws when the
		// stored value cannot be converted, including null into a value type.
		return (T)Convert.ChangeType(table[key], typeof(T));
	}

	public static T Get<T> (ArrayList array, int index, T defaultValue = default(T)) {
		// A negative index is not caught here and reaches the ArrayList indexer.
		if (array == null ||index >= array.Count) {
			return defaultValue;
		}
		return (T)Convert.ChangeType(array[index], typeof(T));
	}

	/// <summary>
	/// Only the overlap of array and list is copied, and slots past array.Count keep their old
	/// values. A null array leaves list untouched.
	/// </summary>
	public static void CopyList<T> (ArrayList array, T[] list, T defaultValue) {
		if (array == null) {
			return;
		}

		for (int i=0; i<array.Count; i++) {
			if (i < list.Length) {
				list[i] = Get<T>(array, i, defaultValue);
			}
		}
	}
	
	public static HashParameters From(Hashtable source)
	{
		if (source == null) {
			return null;
		}
		
		// The table is copied one level deep, so the keys and values are the same objects as in
		// source.
		var parameter = new HashParameters(source.Count);
		
		foreach (DictionaryEntry entry in source) {
			parameter.Add(entry.Key, entry.Value);
		}
		
		return parameter;
	}
	
	public static HashParameters Build(params object[] paramPairs)
	{
		// Capacity is half the argument count because the arguments come as key/value pairs, e.g.
		// 6 arguments make 3 entries.
		var parameter = new HashParameters(paramPairs.Length / 2);
		
		// An odd count logs an error and gives null instead of dropping the last key.
		if (paramPairs.Length % 2 != 0) {
			Debug.LogError("# Hash requires an even number of arguments!");
			return null; // Special case, return null.
		}
		
		for (int i = 0; i < paramPairs.Length - 1; i += 2) {
			// Duplicate keys throw from Hashtable.Add.
			parameter.Add(paramPairs[i], paramPairs[i+1]);
		}
		
		return parameter;
	}
	
	/// <summary>
	/// Deletes a value in the hash.
	/// </summary>
	/// <param name="key">
	/// The key.
	/// </param>
	public void Delete(string key)
	{
		if (!ContainsKey(key)) {
			return;
		}
		
		this.Remove(key);
	}
	
	/// <summary>
	/// Sets the value of a key in the hash.
	/// </summary>
	/// <param name="key">
	/// The key.
	/// </param>
	/// <param name="value">
	/// The value.
	/// </param>
	/// <typeparam name="T">
	/// The 1st type parameter.
	/// </typeparam>
	public void Set<T>(string key, T value)
	{
		if (!ContainsKey(key)) {
			this.Add(key, value);
		}
		else {
			this[key] = value;
		}
	}
	
	/// <summary>
	/// Gets the value with the given key from the hash.
	/// </summary>
	/// <param name="key">
	/// The key.
	/// </param>
	/// <param name="defaultValue">
	/// The default value.
	/// </param>
	/// <typeparam name="T">
	/// The 1st type parameter.
	/// </typeparam>
	public T Get<T>(string key, T defaultValue)
	{
		if (!ContainsKey(key)) {
			return defaultValue;
		}
		// Unlike the static Get, this is a plain cast with no conversion, so a stored int read as
		// float throws.
		return (T)this[key];
	}
	
	/// <summary>
	/// Gets the value with the given key from the hash.
	/// </summary>
	/// <param name="key">
	/// The key.
	/// </param>
	/// <typeparam name="T">
	/// The 1st type parameter.
	/// </typeparam>
	public T Get<T>(string key)
	{
		// The Assert makes an absent key fail loudly instead of yielding a default.
		Game.Extension.Utils.GeneralUtils.Assert(ContainsKey(key));
		return (T)this[key];
	}
}
