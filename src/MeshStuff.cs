using UnityEngine;
using System.Collections.Generic;

namespace Belvivia.MeshUtility
{
    /// <summary>
    /// Gathers pieces of geometry into one mesh. Each appended piece's indices are shifted past the
    /// vertices already held.
    /// </summary>
    public class MeshStuff
    {
        private List<Vector3> _vertices = new List<Vector3>();
        private List<Vector2> _uvs = new List<Vector2>();
        private List<Color32> _colors = new List<Color32>();
        private List<int> _indices = new List<int>();

        public void Clear()
        {
            _vertices.Clear();
            _uvs.Clear();
            _colors.Clear();
            _indices.Clear();
        }

        public void Append(List<Vector3> vertices, List<Vector2> uvs, List<Color32> colors, List<int> indices)
        {
            // Taken before the AddRange, so a second four-vertex square's index 2 becomes 6.
            int firstIndex = _vertices.Count;
            _vertices.AddRange(vertices);
            _uvs.AddRange(uvs);
            // Colours must come with every piece or with none, or their count falls behind the
            // vertices.
            if (colors != null)
            {
                _colors.AddRange(colors);
            }

            for (int i = 0; i < indices.Count; ++i)
            {
                _indices.Add(firstIndex + indices[i]);
            }
        }

        public void CopyToMesh(Mesh mesh)
        {
            // Vertices go in before triangles so every index already points at a vertex.
            mesh.vertices = _vertices.ToArray();
            mesh.uv = _uvs.ToArray();
            mesh.triangles = _indices.ToArray();
            if (_colors.Count > 0)
            {
                mesh.SetColors(_colors);
            }
        }
    }
}
