/*
 * Lights up road cells wherever vehicles press on the track and draws the lit cells as one mesh on
 * this object. Each frame Update projects every active vehicle's scaled collision footprint into
 * track space (offset across, distance along) and turns it into a range of cell indices.
 * TouchedSquare then creates or refreshes a pooled DiscoSquare for each of those cells.
 * UpdateSquares drops cells whose last touch is older than _duration and rebuilds the mesh from
 * the rest. A square enters _squareLookup and the pool's active list together and leaves both
 * together.
 */
using UnityEngine;
using System.Collections.Generic;
using Belvivia.MeshUtility;

public class DiscoRoad : MonoBehaviour
{
    [SerializeField]
    private Material _material;

    [SerializeField]
    private Gradient _colorGradient;

    [SerializeField]
    private Gradient _oncomingGradient;

    [SerializeField]
    private float _width = 5.0f;

    [SerializeField]
    private float _length = 5.0f;

    [SerializeField]
    private float _duration = 0.5f;

    /// <summary>
    /// Scales the collision-bound extents before the footprint is measured: x scales the sideways
    /// half-width, y the lengthwise half-length, so (0.25, 1) counts only a quarter of the
    /// vehicle's width as touching.
    /// </summary>
    [SerializeField]
    private Vector2 _pressureScale = new Vector2(0.25f, 1.0f);

    [SerializeField]
    private Vector2 _meshScale = new Vector2(0.9f, 0.9f);

    private Track _track;
    private Mesh _mesh;
    private MeshFilter _meshFilter;
    private MeshRenderer _meshRenderer;
    private MaterialPropertyBlock _matPropBlock;

    private Pool<DiscoSquare> _discoSquares = new Pool<DiscoSquare>(true);
    /// <summary>
    /// Keyed by SquarePosToHash(x, y), so a cell touched again while still lit reuses its square
    /// instead of getting a second one.
    /// </summary>
    private Dictionary<int, DiscoSquare> _squareLookup = new Dictionary<int, DiscoSquare>();

    private MeshStuff _meshStuff = new MeshStuff();
    private List<Color> _meshColors = new List<Color>();

    private void Start()
    {
        InitProperties();
    }

    /// <summary>
    /// Called from both Start and Update; each step only fills a missing reference, so repeat calls
    /// cost little and a removed MeshFilter or MeshRenderer is added back.
    /// </summary>
    private void InitProperties()
    {
        if (_track == null)
        {
            _track = Track.Instance;
        }

        if (_mesh == null)
        {
            _mesh = new Mesh();
            _mesh.name = "DiscoRoad";
            _mesh.MarkDynamic();
        }

        if (_meshFilter == null)
        {
            _meshFilter = GetComponent<MeshFilter>();
        }

        if (_meshFilter == null)
        {
            _meshFilter = gameObject.AddComponent<MeshFilter>();
        }

        if (_meshFilter.mesh != _mesh)
        {
            _meshFilter.mesh = _mesh;
        }

        if (_meshRenderer == null)
        {
            _meshRenderer = GetComponent<MeshRenderer>();
        }

        if (_meshRenderer == null)
        {
            _meshRenderer = gameObject.AddComponent<MeshRenderer>();
        }

        if (_meshRenderer.sharedMaterial != _material)
        {
            _meshRenderer.sharedMaterial = _material;
        }

        if (_matPropBlock == null)
        {
            _matPropBlock = new MaterialPropertyBlock();
        }
    }

    private void Update()
    {
        InitProperties();

        if (_track == null)
        {
            return;
        }

        List<VehiclePhysics> vehicles = VehicleManager.Instance.ActivePhysics;
        for (int i = 0; i < vehicles.Count; ++i)
        {
            VehicleProxy proxy = VehicleManager.Instance.GetVehicleProxy(vehicles[i]);
            if (proxy != null)
            {
                UpdateVehicle(vehicles[i], proxy);
            }
        }

        UpdateSquares(Time.deltaTime);

        // The shader gets the current time and lifetime here; each square's colour alpha carries
        // its last touch time (see DiscoSquare.Touched).
        _matPropBlock.SetFloat("_GameTime", Time.time);
        _matPropBlock.SetFloat("_Duration", _duration);
        _meshRenderer.SetPropertyBlock(_matPropBlock);
    }

    /// <summary>
    /// Rotates the footprint corners by the turn from the track's forward to the vehicle's forward,
    /// so a vehicle angled across the road covers more cells sideways; the rotated x and z are then
    /// read as offset and distance deltas.
    /// </summary>
    private void UpdateVehicle(VehiclePhysics vehiclePhysics, VehicleProxy vehicleProxy)
    {
        TrackPosition trackPosition = vehicleProxy.TrackPosition;
        Vector3 normal = _track.TrackToWorldForward(trackPosition, 0.0f);
        Quaternion rotation = Quaternion.FromToRotation(normal, vehiclePhysics.transform.forward);

        Vector3 extents = vehicleProxy.VehicleSetup.collisionBounds.extents;
        extents.x *= _pressureScale.x;
        extents.z *= _pressureScale.y;

        Vector3 pointA = new Vector3(-extents.x, 0.0f, -extents.z);
        Vector3 pointB = new Vector3(extents.x, 0.0f, -extents.z);
        Vector3 pointC = new Vector3(-extents.x, 0.0f, extents.z);
        Vector3 pointD = new Vector3(extents.x, 0.0f, extents.z);

        pointA = rotation * pointA;
        pointB = rotation * pointB;
        pointC = rotation * pointC;
        pointD = rotation * pointD;

        float minOffset = trackPosition.offset + Mathf.Min(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointC.x, pointD.x));
        float maxOffset = trackPosition.offset + Mathf.Max(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointC.x, pointD.x));

        float minDistance = trackPosition.distance + Mathf.Min(Mathf.Min(pointA.z, pointB.z), Mathf.Min(pointC.z, pointD.z));
        float maxDistance = trackPosition.distance + Mathf.Max(Mathf.Max(pointA.z, pointB.z), Mathf.Max(pointC.z, pointD.z));

        // Floor on the low side and ceil on the high side widen the range to whole cells. Example:
        // offset 7, scaled half-width 1, _width 5 gives minOffset 6 and maxOffset 8, so floor(1.2)
        // = 1 and ceil(1.6) = 2, and cells 1 and 2 are touched.
        int offsetMinSquare = Mathf.FloorToInt(minOffset / _width);
        int offsetMaxSquare = Mathf.CeilToInt(maxOffset / _width);

        int distanceMinSquare = Mathf.FloorToInt(minDistance / _length);
        int distanceMaxSquare = Mathf.CeilToInt(maxDistance / _length);

        for (int x = Mathf.Min(offsetMinSquare, offsetMaxSquare); x <= Mathf.Max(offsetMinSquare, offsetMaxSquare); ++x)
        {
            for (int y = Mathf.Min(distanceMinSquare, distanceMaxSquare); y <= Mathf.Max(distanceMinSquare, distanceMaxSquare); ++y)
            {
                TouchedSquare(x, y);
            }
        }
    }

    /// <summary>
    /// Rebuilds the mesh from scratch from squares still inside their lifetime. Example: with
    /// _duration 0.5, a square last touched at 10.0 is drawn until Time.time reaches 10.5, then
    /// leaves the lookup and returns to the pool.
    /// </summary>
    private void UpdateSquares(float timeDelta)
    {
        // Remove expired squares
        _meshStuff.Clear();
        _meshColors.Clear();
        // Walks from the end, the order that keeps the remaining indices valid if Return takes the
        // square out of this list.
        for (int i = _discoSquares.Active.Count - 1; i >= 0; --i)
        {
            DiscoSquare discoSquare = _discoSquares.Active[i];

            if (discoSquare.StartTime + _duration > Time.time)
            {
                AppendMeshForSquare(discoSquare);
            }
            else
            {
                int hash = SquarePosToHash(discoSquare.X, discoSquare.Y);
                _squareLookup.Remove(hash);
                _discoSquares.Return(discoSquare);
            }
        }

        // Rebuild mesh
        _mesh.Clear();
        _meshStuff.CopyToMesh(_mesh);
        _mesh.SetColors(_meshColors);
        _mesh.RecalculateBounds();
        _mesh.Optimize();
    }

    /// <summary>
    /// One colour per vertex: a square has four vertices, so its colour goes in four times to keep
    /// _meshColors as long as the vertex data.
    /// </summary>
    private void AppendMeshForSquare(DiscoSquare square)
    {
        _meshStuff.Append(square.Vertices, square.Uvs, null, square.Indices);
        _meshColors.Add(square.Color);
        _meshColors.Add(square.Color);
        _meshColors.Add(square.Color);
        _meshColors.Add(square.Color);
    }

    /// <summary>
    /// Example keys: (x 3, y 12) gives 12003; (x -2, y 5) gives 4998.
    /// </summary>
    private int SquarePosToHash(int x, int y)
    {
        return (y * 1000) + x;
    }

    /// <summary>
    /// The quad's geometry is built only when the cell is not already lit; later touches only reset
    /// its start time.
    /// </summary>
    private void TouchedSquare(int x, int y)
    {
        // 0 is always at the center, so don't bother rendering it
        if (x == 0)
        {
            return;
        }

        DiscoSquare discoSquare = GetSquareByLocation(x, y);
        if (discoSquare == null)
        {
            discoSquare = _discoSquares.Take();

            // Negative x takes the oncoming palette; the colour is a random point along the chosen
            // gradient.
            Gradient gradient = x < 0 ? _oncomingGradient : _colorGradient;

            Color color = gradient.Evaluate(Random.value);
            discoSquare.Init(x, y, color);

            List<Vector3> vertices = discoSquare.Vertices;
            vertices.Clear();

            TrackPosition position = new TrackPosition();
            position.distance = _length * y;
            position.offset = _width * x;

            Vector3 trackPosition;
            Vector3 normal;

            float expand = _length * _meshScale.y * 0.5f;

            // The quad is centred at cell index times cell size and sampled at -expand and +expand
            // for its two ends. Each point is brought into local space with height flattened to 0,
            // and the track normal scaled to half the drawn width places one corner on each side.
            // Vertex order (minus then plus, near end then far end) matches DiscoSquare's UVs and
            // indices.
            trackPosition = _track.TrackToWorldPosition(position, -expand);
            trackPosition = this.transform.InverseTransformPoint(trackPosition);
            trackPosition.y = 0.0f;

            normal = _track.TrackToWorldNormal(position, -expand);
            normal = this.transform.InverseTransformDirection(normal);
            normal = normal * _width * _meshScale.x * 0.5f;

            vertices.Add(trackPosition - normal);
            vertices.Add(trackPosition + normal);

            trackPosition = _track.TrackToWorldPosition(position, +expand);
            trackPosition = this.transform.InverseTransformPoint(trackPosition);
            trackPosition.y = 0.0f;

            normal = _track.TrackToWorldNormal(position, +expand);
            normal = this.transform.InverseTransformDirection(normal);
            normal = normal * _width * _meshScale.x * 0.5f;

            vertices.Add(trackPosition - normal);
            vertices.Add(trackPosition + normal);

            int hash = SquarePosToHash(x, y);
            _squareLookup[hash] = discoSquare;
        }

        // Runs for new and existing squares alike, so continued contact keeps extending a square's
        // lifetime.
        discoSquare.Touched();
    }

    private DiscoSquare GetSquareByLocation(int x, int y)
    {
        int hash = SquarePosToHash(x, y);
        DiscoSquare discoSquare = null;
        _squareLookup.TryGetValue(hash, out discoSquare);
        return discoSquare;
    }
}
