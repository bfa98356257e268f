using UnityEngine;

/// <summary>
/// A vehicle's mesh for each level of detail, the most detailed first.
/// </summary>
public class MeshLODGroup : ScriptableObject
{
    [SerializeField]
    private Mesh[] _meshes = new Mesh[0];

    /// <summary>
    /// Levels past the last mesh take the last.
    /// </summary>
    public Mesh GetMeshLOD(int lod)
    {
        return _meshes[Mathf.Min(lod, _meshes.Length - 1)];
    }
}
