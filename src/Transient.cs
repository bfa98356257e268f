using System.Collections.Generic;

/// <summary>
/// The game's store of runtime values by key, held in memory for this run only.
/// </summary>
public static class Transient
{
    private static Dictionary<string, object> _values = new Dictionary<string, object>();

    public static void SetInt(string key, int value)
    {
        _values[key] = value;
    }

    public static void SetFloat(string key, float value)
    {
        _values[key] = value;
    }

    public static void SetBool(string key, bool value)
    {
        _values[key] = value;
    }

    /// <summary>
    /// The value last set under the key, or null.
    /// </summary>
    public static object Get(string key)
    {
        object value = null;
        _values.TryGetValue(key, out value);
        return value;
    }
}
