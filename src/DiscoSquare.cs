/*
 * Holds one lit road cell: grid position, colour, last touch time and a reusable quad whose four
 * vertices DiscoRoad fills in, with UVs and triangles fixed at construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiscoSquare
{
    private int _x;
    private int _y;

    private Color _color;
    private float _startTime;

    private List<Vector3> _vertices = new List<Vector3>();
    private List<int> _indices = new List<int>();
    private List<Vector2> _uvs = new List<Vector2>();

    /// <summary>
    /// Expects vertices ordered near-minus, near-plus, far-minus, far-plus, so UVs (0,0) to (1,1)
    /// span the cell and triangles 2-1-0 and 3-1-2 cover it.
    /// </summary>
    public DiscoSquare()
    {
        _uvs.Add(new Vector2(0.0f, 0.0f));
        _uvs.Add(new Vector2(1.0f, 0.0f));
        _uvs.Add(new Vector2(0.0f, 1.0f));
        _uvs.Add(new Vector2(1.0f, 1.0f));

        _indices.Add(2);
        _indices.Add(1);
        _indices.Add(0);

        _indices.Add(3);
        _indices.Add(1);
        _indices.Add(2);
    }

    public int X
    {
        get { return _x; }
    }

    public int Y
    {
        get { return _y; }
    }

    public Color Color
    {
        get { return _color; }
    }

    public float StartTime
    {
        get { return _startTime; }
    }


    public List<Vector3> Vertices
    {
        get { return _vertices; }
    }

    public List<int> Indices
    {
        get { return _indices; }
    }

    public List<Vector2> Uvs
    {
        get { return _uvs; }
    }

    public float Alpha
    {
        get { return 1.0f;  }
    }

    public void Init(int x, int y, Color color)
    {
        _x = x;
        _y = y;
        _color = color;
    }

    /// <summary>
    /// The colour's alpha holds the touch time rather than an opacity; DiscoRoad expires the square
    /// once StartTime + _duration is no longer ahead of Time.time.
    /// </summary>
    public void Touched()
    {
        _startTime = Time.time;
        _color.a = _startTime;
    }
}
