/// <summary>
/// A place on the track: distance along the road, and offset across it, positive to the right of
/// the driving direction.
/// </summary>
public struct TrackPosition
{
    public float distance;
    public float offset;
}
