/// <summary>
/// What the rest of the game reads of one registered vehicle. VehicleManager makes it.
/// </summary>
public class VehicleProxy
{
    private VehiclePhysics _vehiclePhysics;

    public VehicleProxy(VehiclePhysics vehiclePhysics)
    {
        _vehiclePhysics = vehiclePhysics;
    }

    /// <summary>
    /// Where the vehicle is on the track now.
    /// </summary>
    public TrackPosition TrackPosition
    {
        get { return Track.Instance.WorldToTrackPosition(_vehiclePhysics.transform.position); }
    }

    public VehicleSetup VehicleSetup
    {
        get { return _vehiclePhysics.GetComponent<VehicleSetupInstance>().Setup; }
    }

    public bool InOncomingLane
    {
        get { return TrackPosition.offset < 0.0f; }
    }
}
