using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The game's saved preferences, kept through PlayerPrefs. Setting one calls the handlers added for
/// its key.
/// </summary>
public static class PrefsManager
{
    private static Dictionary<string, Action<string>> _changedSignals = new Dictionary<string, Action<string>>();

    public static bool GetBool(string key, bool defaultValue)
    {
        // Stored as 1 or 0; any non-zero int reads as true.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        // Handlers run after the store, so they read the new value, even when it did not change.
        PlayerPrefs.SetInt(key, value ? 1 : 0);

        Action<string> changedSignal = null;
        if (_changedSignals.TryGetValue(key, out changedSignal))
        {
            changedSignal(key);
        }
    }

    public static void AddChangedSignal(string key, Action<string> handler)
    {
        Action<string> changedSignal = null;
        _changedSignals.TryGetValue(key, out changedSignal);
        _changedSignals[key] = changedSignal + handler;
    }
}
