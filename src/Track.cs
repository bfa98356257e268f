using UnityEngine;

/// <summary>
/// The road as a line through points set in the scene. Distance runs along the line and offset
/// across it, positive to the right of the driving direction. Past either end the first or last
/// piece carries on straight.
/// </summary>
public class Track : SingletonBehaviour<Track>
{
    [SerializeField]
    private Vector3[] _points = new Vector3[0];

    private float[] _distances;

    public Vector3 TrackToWorldPosition(TrackPosition position, float distanceOffset)
    {
        float distance = position.distance + distanceOffset;
        int piece = GetPiece(distance);
        return _points[piece] + (GetForward(piece) * (distance - _distances[piece])) + (GetNormal(piece) * position.offset);
    }

    public Vector3 TrackToWorldForward(TrackPosition position, float distanceOffset)
    {
        return GetForward(GetPiece(position.distance + distanceOffset));
    }

    public Vector3 TrackToWorldNormal(TrackPosition position, float distanceOffset)
    {
        return GetNormal(GetPiece(position.distance + distanceOffset));
    }

    /// <summary>
    /// The inverse of TrackToWorldPosition: the track position of the nearest point of the line.
    /// </summary>
    public TrackPosition WorldToTrackPosition(Vector3 worldPosition)
    {
        InitDistances();

        TrackPosition nearest = new TrackPosition();
        float nearestGap = float.MaxValue;
        for (int i = 0; i < _points.Length - 1; ++i)
        {
            Vector3 forward = GetForward(i);
            float along = Vector3.Dot(worldPosition - _points[i], forward);

            // Only the end pieces reach past the ends of the line.
            if (i > 0)
            {
                along = Mathf.Max(along, 0.0f);
            }
            if (i < _points.Length - 2)
            {
                along = Mathf.Min(along, _distances[i + 1] - _distances[i]);
            }

            Vector3 closest = _points[i] + (forward * along);
            float gap = Vector3.Distance(worldPosition, closest);
            if (gap < nearestGap)
            {
                nearestGap = gap;
                nearest.distance = _distances[i] + along;
                nearest.offset = Vector3.Dot(worldPosition - closest, GetNormal(i));
            }
        }
        return nearest;
    }

    private int GetPiece(float distance)
    {
        InitDistances();

        int piece = 0;
        while (piece < _points.Length - 2 && distance > _distances[piece + 1])
        {
            ++piece;
        }
        return piece;
    }

    private void InitDistances()
    {
        if (_distances != null && _distances.Length == _points.Length)
        {
            return;
        }

        _distances = new float[_points.Length];
        for (int i = 1; i < _points.Length; ++i)
        {
            _distances[i] = _distances[i - 1] + Vector3.Distance(_points[i - 1], _points[i]);
        }
    }

    private Vector3 GetForward(int piece)
    {
        return (_points[piece + 1] - _points[piece]).normalized;
    }

    private Vector3 GetNormal(int piece)
    {
        // To the right of forward, level with the ground.
        Vector3 forward = GetForward(piece);
        return new Vector3(forward.z, 0.0f, -forward.x).normalized;
    }
}
