using System.Collections;

/// <summary>
/// Typed reads from the argument tables that actions and notifications pass around.
/// </summary>
public static class HashtableExtensions
{
    public static T Read<T>(this Hashtable table, string key)
    {
        return table.Read(key, default(T));
    }

    /// <summary>
    /// The stored value, or defaultValue when the key is absent.
    /// </summary>
    public static T Read<T>(this Hashtable table, string key, T defaultValue)
    {
        if (table.ContainsKey(key))
        {
            return (T)table[key];
        }
        return defaultValue;
    }
}
