// Stand-in for the Unity engine (UnityEngine): quality, application and render settings, this
// machine's figures, and player preferences held in memory. See README.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class QualitySettings
{
    private static int _level;

    public static int vSyncCount { get; set; }

    public static void SetQualityLevel(int index) => _level = index;
    public static int GetQualityLevel() => _level;
}

public static class Application
{
    public static int targetFrameRate { get; set; } = -1;
}

public static class RenderSettings
{
    public static bool fog { get; set; }
}

/// <summary>This machine's figures where .NET tells them; a headless machine's 0 for the rest.</summary>
public static class SystemInfo
{
    public static int processorCount => Environment.ProcessorCount;
    public static int processorFrequency => 0;
    public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    public static int graphicsShaderLevel => 0;
    public static int graphicsMemorySize => 0;
}

/// <summary>Headless: no screen.</summary>
public static class Screen
{
    public static int width => 0;
    public static int height => 0;
}

public static class PlayerPrefs
{
    internal static Dictionary<string, int> ints = new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int value) ? value : defaultValue;
    public static void SetInt(string key, int value) => ints[key] = value;
}
