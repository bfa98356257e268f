// Stand-in for the Unity engine (UnityEngine): meshes, renderers, materials, property blocks,
// trails, cameras and gradients. Nothing is drawn; each holds what the scripts give it. See README.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Mesh : Object
{
    public Vector3[] vertices { get; set; } = new Vector3[0];
    public Vector2[] uv { get; set; } = new Vector2[0];
    public Color[] colors { get; private set; } = new Color[0];
    public int[] triangles { get; set; } = new int[0];
    public Bounds bounds { get; private set; }

    public void Clear()
    {
        triangles = new int[0];
        vertices = new Vector3[0];
        uv = new Vector2[0];
        colors = new Color[0];
    }

    public void SetColors(List<Color> inColors) => colors = inColors.Count == vertices.Length ? inColors.ToArray() : throw new ArgumentException("The number of colours differs from the number of vertices.");
    public void SetColors(List<Color32> inColors) => SetColors(inColors.ConvertAll(color => (Color)color));

    public void RecalculateBounds()
    {
        Vector3 min = vertices.Length > 0 ? vertices[0] : Vector3.zero;
        Vector3 max = min;
        foreach (Vector3 v in vertices)
        {
            min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
            max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
        }
        bounds = new Bounds((min + max) * 0.5f, max - min);
    }

    /// <summary>
    /// Does nothing here. In Unity it marks the mesh as one that will be updated often.
    /// </summary>
    public void MarkDynamic()
    {
    }

    /// <summary>
    /// Does nothing here. In Unity it reorders the mesh's vertices and triangles for the GPU.
    /// </summary>
    public void Optimize()
    {
    }
}

public class Material : Object
{
}

public class MaterialPropertyBlock
{
    private Dictionary<string, object> _values = new Dictionary<string, object>();

    public void SetFloat(string name, float value) => _values[name] = value;
    public void SetColor(string name, Color value) => _values[name] = value;
    public float GetFloat(string name) => _values.TryGetValue(name, out object value) ? (float)value : 0;
    public Color GetColor(string name) => _values.TryGetValue(name, out object value) ? (Color)value : new Color();

    internal void CopyFrom(MaterialPropertyBlock other) => _values = new Dictionary<string, object>(other._values);
}

public class MeshFilter : Component
{
    public Mesh sharedMesh;

    public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
}

public class MeshRenderer : Component
{
    private MaterialPropertyBlock _propertyBlock = new MaterialPropertyBlock();

    public Material sharedMaterial;

    public void SetPropertyBlock(MaterialPropertyBlock properties) => _propertyBlock.CopyFrom(properties);
    public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(_propertyBlock);
}

public class TrailRenderer : Component
{
    public float startWidth, endWidth, time;
}

/// <summary>
/// Camera.main here returns the first enabled camera. Unity's returns the first enabled camera
/// tagged MainCamera.
/// </summary>
public class Camera : Behaviour
{
    /// <summary>The first enabled camera of the scene.</summary>
    public static Camera main => Array.Find(FindObjectsOfType<Camera>(), camera => camera.enabled);
}

public struct GradientColorKey
{
    public Color color;
    public float time;

    public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
}

public class Gradient
{
    /// <summary>Keys in rising time order.</summary>
    public GradientColorKey[] colorKeys = new GradientColorKey[0];

    /// <summary>Blends the keys either side of the time; white without keys.</summary>
    public Color Evaluate(float time)
    {
        int next = Array.FindIndex(colorKeys, key => time <= key.time);
        if (next <= 0)
        {
            return colorKeys.Length == 0 ? Color.white : colorKeys[next < 0 ? colorKeys.Length - 1 : 0].color;
        }
        GradientColorKey from = colorKeys[next - 1];
        return Color.Lerp(from.color, colorKeys[next].color, (time - from.time) / (colorKeys[next].time - from.time));
    }
}
